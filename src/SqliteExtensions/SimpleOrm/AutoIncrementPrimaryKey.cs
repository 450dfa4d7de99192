/*
 * Marker attribute. When exactly one property has it, MappingDescriptor uses that property as a
 * key that SQLite generates.
 */
using System;

namespace SqliteExtensions.SimpleOrm
{
	public class AutoIncrementPrimaryKey : Attribute
	{
	}
}

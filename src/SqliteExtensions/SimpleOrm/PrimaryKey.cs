using System;

namespace SqliteExtensions.SimpleOrm
{
	/// <summary>
	/// Several marked properties form a composite key matched with AND.
	/// </summary>
	public class PrimaryKey : Attribute
	{
	}
}

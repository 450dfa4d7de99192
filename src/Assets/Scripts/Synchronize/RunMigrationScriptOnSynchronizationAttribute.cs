/*
 * Marker attribute with no members, so only its presence can be checked.
 */
using System;

namespace SqliteExtensions.Synchronization
{
	public class RunMigrationScriptOnSynchronizationAttribute: Attribute
	{
	}
}

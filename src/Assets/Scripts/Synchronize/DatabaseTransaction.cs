/*
 * Wraps a SqliteTransaction for a SynchronizationService and forwards Commit and Rollback to it.
 */
using Mono.Data.Sqlite;

using System;

namespace SqliteExtensions.Synchronization
{
	public class DatabaseTransaction : IDisposable
	{
		internal SqliteTransaction _transaction;
		SynchronizationService _syncService;

		public DatabaseTransaction(SynchronizationService syncService, SqliteTransaction transaction)
		{
			_syncService = syncService;
			_transaction = transaction;
		}

		public void Commit()
		{
			_transaction.Commit();
		}

		public void Rollback()
		{
			_transaction.Rollback();
		}

		public void Dispose()
		{
			_transaction.Dispose();
			// Dispose also clears the service's _databaseTransaction field, so the service no
			// longer refers to this disposed transaction.
			_syncService._databaseTransaction = null;
		}
	}
}

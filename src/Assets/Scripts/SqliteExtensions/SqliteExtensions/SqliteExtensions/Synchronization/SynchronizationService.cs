/*
 * Keeps a local SQLite database in step with a server by recording every local insert, update and
 * delete as a row in a Log table, then exchanging those logs through IServerConnector. Local
 * writes join the caller's DatabaseTransaction when one is open and otherwise run in a transaction
 * of their own, and they are refused while a synchronization runs. Synchronize empties the staging
 * tables, fetches server logs into IncomingLog and copies new local logs into OutgoingLog.
 * ILogMerge then fills MergedIncomingLog and MergedOutgoingLog, the merged incoming logs are
 * applied and the merged outgoing logs uploaded, and a SynchronizationLog row is stored.
 * Registered async action providers, keyed by data type, turn merged logs into AsyncAction rows,
 * which are then run one at a time and kept until they succeed. Progress comes back through
 * callbacks, and outcomes through the NewChanges and SynchronizationCompleted events.
 */
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using SqliteExtensions.Logging;
using SqliteExtensions.SimpleOrm;
using SqliteExtensions.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using SqliteExtensions.DataMigration;


namespace SqliteExtensions.Synchronization
{
    /// <summary>
    /// Synchronizes the database between clients and the server. There are one instance of this service per user. The database access must always be
    /// from the same thread as there is only one database connection. If the database access must be from different threads the
    /// all the database access must be queud to the same thread.
    /// </summary>
    public class SynchronizationService
    {
        /// <summary>
        /// The only connection the class uses; every command is created from it, which is why the
        /// class comment requires all calls to come from one thread.
        /// </summary>
        private SqliteConnection _databseConnection;
        /// <summary>
        /// Its callbacks carry the asynchronous stages of Synchronize and CheckForServerChanges, so
        /// much of the synchronization logic runs inside lambdas passed to it.
        /// </summary>
        private IServerConnector _serverConector;
        /// <summary>
        /// Combines outgoing and incoming logs into the two merged tables; when the constructor
        /// receives null, a LogMerge instance is used.
        /// </summary>
        private ILogMerge _logMerge;
        private IJsonSerializer _jsonSerializer;
        /// <summary>
        /// Supplies migration scripts; only the scripts whose type carries
        /// RunMigrationScriptOnSynchronizationAttribute are run during synchronization.
        /// </summary>
        private IDataMigrator _dataMigrator;
        /// <summary>
        /// Holds the single open user transaction created by BeginTransaction. While it is
        /// non-null, executeDatabseAction routes every write into it, and BeginTransaction refuses
        /// to open a second one.
        /// </summary>
        internal DatabaseTransaction _databaseTransaction;
        /// <summary>
        /// Maps an async action's data type to its wrapper. getWrapperForAction looks actions up
        /// here by ActionType, so every queued action must have a registered type or the dictionary
        /// indexer throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Type, AsyncActionWrapper> _registeredActions;
        /// <summary>
        /// Progress callback for the synchronization in progress; synchronizationFinished sets it
        /// to null, so steps reported after that reach no one.
        /// </summary>
        private Action<SynchronizationStep, object> _progressDuringSynchronization;
        /// <summary>
        /// Set by CheckForServerChanges when the server reports changes. While it is set,
        /// HasUnsynchronizedChanges returns true without querying, and only a completed run of
        /// executeAsyncActions clears it.
        /// </summary>
        private bool _hasChangesOnServer;

        /// <summary>
        /// Raised with Local after each non-empty local write, and with Server at most once per
        /// detection in CheckForServerChanges.
        /// </summary>
        public event Action<ChangesSource> NewChanges;
        /// <summary>
        /// Raised last when executeAsyncActions completes, after onCompleted has been invoked; the
        /// failure paths of Synchronize do not raise it.
        /// </summary>
        public event Action<SynchronizationCompletedResults> SynchronizationCompleted;
        /// <summary>
        /// True from the first line of Synchronize until synchronizationFinished runs; while it is
        /// true, every Insert, Update and Delete variant throws InvalidOperationException before
        /// touching the database.
        /// </summary>
        public bool SynchronizationInProgress
        {
            get;
            private set;
        }

        /// <summary>
        /// Passes null as the log merger, so the second constructor falls back to the default
        /// LogMerge.
        /// </summary>
        public SynchronizationService(SqliteConnection databseConnection, IServerConnector serverConnector, IJsonSerializer jsonSerializer, IDataMigrator dataMigrator)
            : this(databseConnection, serverConnector, jsonSerializer, dataMigrator, null)
        {
        }

        public SynchronizationService(SqliteConnection databseConnection, IServerConnector serverConnector, IJsonSerializer jsonSerializer, IDataMigrator dataMigrator, ILogMerge logMerge)
        {
            _databseConnection = databseConnection;
            _serverConector = serverConnector;
            _jsonSerializer = jsonSerializer;
            _dataMigrator = dataMigrator;

            if (logMerge == null)
            {
                _logMerge = new LogMerge();
            }
            else
            {
                _logMerge = logMerge;
            }

            _registeredActions = new Dictionary<Type, AsyncActionWrapper>();
        }

        /// <summary>
        /// Starts a connection transaction that all later write methods join. Only one may exist at
        /// a time, so a second call throws while _databaseTransaction is still set.
        /// </summary>
        public DatabaseTransaction BeginTransaction()
        {
            if (_databaseTransaction != null)
            {
                throw new InvalidOperationException("There is already a transaction in progress");
            }
            else
            {
                var transaction = _databseConnection.BeginTransaction();
                _databaseTransaction = new DatabaseTransaction(this, transaction);
                return _databaseTransaction;
            }
        }

        /// <summary>
        /// With a user transaction open, runs the action inside it and leaves commit or rollback to
        /// its owner. Otherwise it opens, runs and commits a transaction of its own. If the action
        /// throws in that case, Commit is skipped and disposing the transaction discards the
        /// partial work.
        /// </summary>
        private void executeDatabseAction(Action<SqliteTransaction> action)
        {
            if (_databaseTransaction != null)
            {
                action(_databaseTransaction._transaction);
            }
            else
            {
                using (var tr = _databseConnection.BeginTransaction())
                {
                    action(tr);
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Lets callers run their own commands under the same transaction rule as the write
        /// methods: join the open user transaction, or get a committed one of their own.
        /// </summary>
        public void ExecuteInTransactionIfAlreadyExists(Action<SqliteTransaction> action)
        {
            executeDatabseAction(action);
        }

        /// <summary>
        /// The guard throws before any work is done. The entity row and its Insert log row are then
        /// written together, and NewChanges(Local) follows.
        /// </summary>
        public void Insert<T>(T entity)
        {
            checkForSynchronizationInProgress();
            executeDatabseAction((tr) => insertInternal<T>(entity, tr));
            raiseNewChanges(ChangesSource.Local);
        }

        /// <summary>
        /// The entity write and its log entry share one command and transaction, so they commit or
        /// roll back together and the Log table stays consistent with the data.
        /// </summary>
        private void insertInternal<T>(T entity, SqliteTransaction tr)
        {
            using (var command = _databseConnection.CreateCommand())
            {
                command.Transaction = tr;
                command.Insert<T>(entity);
                command.LogInsert(entity, _jsonSerializer);
            }
        }

        /// <summary>
        /// An empty list is a no-op: no synchronization check, no transaction and no NewChanges
        /// event.
        /// </summary>
        public void InsertMany<T>(List<T> entities)
        {
            if (entities.Count > 0)
            {
                checkForSynchronizationInProgress();
                executeDatabseAction((tr) => insertManyInternal(entities, tr));
                raiseNewChanges(ChangesSource.Local);
            }
        }

        /// <summary>
        /// Writes all rows and then logs all of them, through one command in the given transaction.
        /// </summary>
        private void insertManyInternal<T>(List<T> entities, SqliteTransaction tr)
        {
            using (var command = _databseConnection.CreateCommand())
            {
                command.Transaction = tr;
                command.InsertMany<T>(entities);
                command.LogInsertMany(entities, _jsonSerializer);
            }
        }

        /// <summary>
        /// Same flow as Insert: the synchronization guard, then the entity row and its Update log
        /// row in one transaction, then NewChanges(Local).
        /// </summary>
        public void Update<T>(T entity)
        {
            checkForSynchronizationInProgress();
            executeDatabseAction((tr) => updateInternal<T>(entity, tr));
            raiseNewChanges(ChangesSource.Local);
        }

        /// <summary>
        /// Updates the entity and records an Update log row on one command, so both commit or roll
        /// back together.
        /// </summary>
        private void updateInternal<T>(T entity, SqliteTransaction tr)
        {
            using (var command = _databseConnection.CreateCommand())
            {
                command.Transaction = tr;
                command.Update<T>(entity);
                command.LogUpdate(entity, _jsonSerializer);
            }
        }

        /// <summary>
        /// An empty list returns at once without a check, a transaction or an event.
        /// </summary>
        public void UpdateMany<T>(List<T> entities)
        {
            if (entities.Count > 0)
            {
                checkForSynchronizationInProgress();
                executeDatabseAction((tr) => updateManyInternal(entities, tr));
                raiseNewChanges(ChangesSource.Local);
            }
        }

        /// <summary>
        /// Updates all rows and then logs all of them, through one command in the caller's
        /// transaction.
        /// </summary>
        public void updateManyInternal<T>(List<T> entities, SqliteTransaction tr)
        {
            using (var command = _databseConnection.CreateCommand())
            {
                command.Transaction = tr;
                command.UpdateMany<T>(entities);
                command.LogUpdateMany(entities, _jsonSerializer);
            }
        }

        /// <summary>
        /// Same flow as Insert, but the row is deleted and a Delete log row is recorded.
        /// </summary>
        public void Delete<T>(T entity)
        {
            checkForSynchronizationInProgress();
            executeDatabseAction((tr) => deleteInternal<T>(entity, tr));
            raiseNewChanges(ChangesSource.Local);
        }

        /// <summary>
        /// Deletes the entity and records a Delete log row on one command, so both commit or roll
        /// back together.
        /// </summary>
        public void deleteInternal<T>(T entity, SqliteTransaction tr)
        {
            using (var command = _databseConnection.CreateCommand())
            {
                command.Transaction = tr;
                command.Delete<T>(entity);
                command.LogDelete(entity, _jsonSerializer);
            }
        }

        /// <summary>
        /// An empty list returns at once without a check, a transaction or an event.
        /// </summary>
        public void DeleteMany<T>(List<T> entities)
        {
            if (entities.Count > 0)
            {
                checkForSynchronizationInProgress();
                executeDatabseAction((tr) => deleteManyInternal(entities, tr));
                raiseNewChanges(ChangesSource.Local);
            }
        }

        /// <summary>
        /// Deletes all rows and then logs all of them, through one command in the caller's
        /// transaction.
        /// </summary>
        public void deleteManyInternal<T>(List<T> entities, SqliteTransaction tr)
        {
            using (var command = _databseConnection.CreateCommand())
            {
                command.Transaction = tr;
                command.DeleteMany<T>(entities);
                command.LogDeleteMany(entities, _jsonSerializer);
            }
        }

        /// <summary>
        /// Reads get no transaction assigned and skip the synchronization guard, so they are
        /// allowed while a synchronization runs.
        /// </summary>
        public List<T> Query<T>(string query)
        {
            var entities = new List<T>();

            using (var command = _databseConnection.CreateCommand())
            {
                entities = command.Query<T>(query);
            }

            return entities;
        }

        /// <summary>
        /// Same as the plain Query, with the parameters object passed through to the Query
        /// extension.
        /// </summary>
        public List<T> Query<T>(string query, object parameters)
        {
            var entities = new List<T>();
            using (var command = _databseConnection.CreateCommand())
            {
                entities = command.Query<T>(query, parameters);
            }
            return entities;
        }

        /// <summary>
        /// Shared guard for all write methods; synchronization applies incoming logs itself, and a
        /// local write during that time could be missed by the log copy.
        /// </summary>
        private void checkForSynchronizationInProgress()
        {
            if (SynchronizationInProgress)
            {
                throw new InvalidOperationException("It is not allowed to insert, update or delete during synchronization.");
            }
        }

        /// <summary>
        /// Allows one provider per data type T; registering the same T again throws
        /// ArgumentException, and the existing registration is kept.
        /// </summary>
        public void RegisterAsyncAction<T>(IAsyncActionProvider<T> asyncAction)
        where T : class
        {
            if (_registeredActions.ContainsKey(typeof(T)))
            {
                throw new ArgumentException("Action of type " + typeof(T).Name + " alreadey registered");
            }
            _registeredActions.Add(typeof(T), new AsyncActionWrapper(asyncAction));
        }

        /// <summary>
        /// Checks whether there are known changes on the server, logs created after the last synchronization or pending async actions.
        /// </summary>
        public bool HasUnsynchronizedChanges()
        {
            // A server-change flag set earlier short-circuits the database queries.
            if (_hasChangesOnServer)
            {
                return true;
            }

            long unsynchronizedLogs = 0;
            long unsynchronizedActions = 0;

            using (var command = _databseConnection.CreateCommand())
            {
                // Counts Log rows whose OrderNumber is past the local log recorded by the latest
                // SynchronizationLog row. IFNULL gives 0 when no synchronization has been
                // recorded, so then every log counts. Example: logs numbered 1 to 7, with the last
                // sync pointing at log 5, give a count of 2.
                command.CommandText = @"SELECT COUNT(*) FROM Log WHERE OrderNumber > IFNULL((
                    SELECT l.OrderNumber
                    FROM SynchronizationLog sl
                    INNER JOIN Log l ON l.Id = sl.LocalLogId
                    ORDER BY sl.Id DESC LIMIT 1
                ), 0)";

                unsynchronizedLogs = (long)command.ExecuteScalar();

                // Rows stay in AsyncAction until their action succeeds, so any row left over means
                // unfinished work.
                command.CommandText = "SELECT COUNT(*) FROM AsyncAction";
                unsynchronizedActions = (long)command.ExecuteScalar();
            }

            if (unsynchronizedLogs > 0)
            {
                return true;
            }

            if (unsynchronizedActions > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Asks the server whether it has logs after the last recorded server log id. The callback
        /// acts only if the connection is still open and the id is unchanged, meaning no
        /// synchronization recorded a newer one meanwhile. It also needs the server to report
        /// changes and the flag to be still unset, so NewChanges(Server) fires once until a
        /// synchronization completes.
        /// </summary>
        public void CheckForServerChanges()
        {
            var lastLogId = GetServerLogId();
            _serverConector.HasChangesOnServer(lastLogId, (hasChanges) =>
            {
                var isConnectionOpen = _databseConnection.State == ConnectionState.Open;
                if (isConnectionOpen && lastLogId == GetServerLogId() && hasChanges && !_hasChangesOnServer)
                {
                    _hasChangesOnServer = true;
                    raiseNewChanges(ChangesSource.Server);
                }
            });
        }

        /// <summary>
        /// With no SynchronizationLog rows, the next Synchronize starts from Guid.Empty on both
        /// sides: it requests all server logs and copies every local log into OutgoingLog.
        /// </summary>
        public void ClearSynchronizationLogs()
        {
            using (var command = _databseConnection.CreateCommand())
            {
                command.CommandText = "DELETE FROM SynchronizationLog";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Page size used by applyLogs, which bounds how many log rows are held in memory at once.
        /// </summary>
        private int maxNumberOfLogsInMemory = 1000;
        /// <param name="forceReset">
        /// <para>If a reinstall of the client occurras a new user must be registered in the server db. This will result in a log table that has been reset</para>
        /// <para>If forceReset is true then the SynchronizationService will send a reset command to the server that will reset the logs for this user before insertions new logs</para>
        /// </param>
        public void Synchronize(
                Action<SynchronizationCompletedResults> onCompleted,
                Action<SynchronizationStep, object> onFail,
                Action<SynchronizationStep, object> onProgress = null,
                bool forceReset = false)
        {
            // Set first so that local writes throw for the whole asynchronous run. Each failure
            // callback and the completion in executeAsyncActions clear it through
            // synchronizationFinished.
            SynchronizationInProgress = true;
            _progressDuringSynchronization = onProgress;

            // clear logs tables to avoid logs tables to grow over time
            clearAllLogTables();

            // check latest local sync log
            var lastSynchronizationLog = querySynchronizationLog("SELECT * FROM SynchronizationLog ORDER BY StartedAt DESC LIMIT 1")
                                        .FirstOrDefault();

            // Guid.Empty means no previous synchronization, so the server is asked for all of its
            // logs.
            var lastSyncServerLogId = lastSynchronizationLog == null ? Guid.Empty : lastSynchronizationLog.ServerLogId;
            // Marks the last local log already sent; updateLogTimes and updateOutgoingLogTable
            // start after it.
            var lastSynchronizationLocalLogId = lastSynchronizationLog == null ? Guid.Empty : lastSynchronizationLog.LocalLogId;
            // forceReset only discards the server position here. The local id is still passed to
            // updateLogTimes, and updateOutgoingLogTable copies every log on its own when
            // forceReset is true.
            if (forceReset)
            {
                lastSyncServerLogId = Guid.Empty;
            }

            // Everything after this point runs inside the GetLogs success or failure callback.
            synchronizationStateChanged(SynchronizationStep.GettingLogsFromServer, null);
            // The server connector writes the fetched logs into IncomingLog through a repository
            // created without a transaction.
            _serverConector.GetLogs(lastSyncServerLogId, getLogRepository("IncomingLog"), (getLogsResponse) =>
            {
                // The number of fetched logs is not counted here, so the report carries -1.
                synchronizationStateChanged(SynchronizationStep.GetLogsSuccesfull, new GetLogsSuccesfullProgressReport()
                {
                    NumberOfLogsFromServer = -1,
                });

                // Read before merging: the newest received server log, whose id later becomes
                // lastIncomingLogId.
                var lastIncomingLog = _databseConnection.QueryLog("SELECT * FROM IncomingLog ORDER BY OrderNumber DESC LIMIT 1", _jsonSerializer)
                    .FirstOrDefault();
                // StartedAt takes the server's clock, so the next run clamps local log times
                // against server time rather than device time.
                var newSyncLog = new SynchronizationLog
                {
                    ForceReset = forceReset,
                    StartedAt = getLogsResponse.ServerTime
                };
                // First transaction: prepare and merge the staging tables. A failure leaves
                // without Commit, and disposing the transaction discards these staging writes.
                using (var tr = _databseConnection.BeginTransaction())
                using (var command = _databseConnection.CreateCommand())
                {
                    try
                    {
                        // Clamps CreationDate of local logs written since the last sync into the
                        // range from the last sync start to the current server time. When no
                        // previous sync exists, a fixed early date is the lower bound.
                        updateLogTimes(command,
                            lastSynchronizationLocalLogId,
                            lastSynchronizationLog == null ? new DateTime(200, 1, 1) : lastSynchronizationLog.StartedAt,
                            getLogsResponse.ServerTime);
                        // Fills OutgoingLog with the local logs the server has not seen yet, or
                        // with all of them on forceReset.
                        updateOutgoingLogTable(command, lastSynchronizationLocalLogId, forceReset);

                        // The merger reads OutgoingLog and IncomingLog and writes the merged
                        // results, all through repositories bound to this transaction.
                        _logMerge.Merge(
                            command,
                            getLogRepository("OutgoingLog", tr),
                            getLogRepository("IncomingLog", tr),
                            getLogRepository("MergedOutgoingLog", tr),
                            getLogRepository("MergedIncomingLog", tr)
                            );

                        // Gives every merged log a fresh GUID; the reason is explained in the
                        // comment on assignNewIdsToLogs.
                        assignNewIdsToLogs(command, "MergedIncomingLog");
                        assignNewIdsToLogs(command, "MergedOutgoingLog");
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Progress is reported before synchronizationFinished, because that call
                        // clears the progress callback; the return then leaves the GetLogs
                        // callback.
                        synchronizationStateChanged(SynchronizationStep.MergedLogsError, ex);
                        synchronizationFinished();
                        onFail?.Invoke(SynchronizationStep.MergedLogsError, ex);
                        return;
                    }
                }
                synchronizationStateChanged(SynchronizationStep.MergedLogs, null);

                synchronizationStateChanged(SynchronizationStep.InsertingLogs, null);
                // Second transaction: applying the merged incoming logs, logging the migration
                // scripts and queuing incoming async actions commit together or not at all.
                using (var tr = _databseConnection.BeginTransaction())
                {
                    try
                    {
                        // Writes the server's changes into the entity tables and re-logs each of
                        // them into Log.
                        applyLogs("MergedIncomingLog", tr);

                        //When the migration script is being executed it will itself a log. Later in this method when the AsyncAction is executed it will also
                        //log. It is therefore important that the log of the migration script is part of the MergedOutgoingLog table for it to be sent to the
                        //server. Otherwise the next time the client is synchronized it will result in an AsynAction boing exeucted twice. The migration script will happen once 
                        //when it is applied localy, a sysnchronization starts and it does not exist in the OutGoingLog. It will result in the same AsyncAction.
                        runMigrationScriptsOnNewData(tr);


                        // Each provider inspects MergedIncomingLog, and what it returns is queued
                        // in AsyncAction within this transaction, so the queued work matches the
                        // applied data.
                        insertAsyncActions(getIncomingAsyncActionsFromLogs("MergedIncomingLog"), tr);
                        tr.Commit();
                        synchronizationStateChanged(SynchronizationStep.InsertingLogsSuccesfull, null);
                    }
                    catch (Exception ex)
                    {
                        // The order is the same as the merge failure: report progress, clear the
                        // flag, then call onFail.
                        synchronizationStateChanged(SynchronizationStep.InsertingLogsWithError, ex);
                        synchronizationFinished();
                        onFail?.Invoke(SynchronizationStep.InsertingLogsWithError, ex);
                        return;
                    }
                }

                // This is the server position sent with the upload or stored in the sync log: the
                // newest incoming log if one arrived, else the previous ServerLogId, else
                // Guid.Empty.
                var lastIncomingLogId = Guid.Empty;
                if (lastSynchronizationLog != null)
                {
                    lastIncomingLogId = lastSynchronizationLog.ServerLogId;
                }
                if (lastIncomingLog != null)
                {
                    lastIncomingLogId = lastIncomingLog.Id;
                }

                // The newest merged outgoing log decides whether anything has to be uploaded.
                var lastOutgoingMergedLog = _databseConnection.QueryLog("SELECT * FROM MergedOutgoingLog ORDER BY OrderNumber DESC LIMIT 1", _jsonSerializer)
                    .FirstOrDefault();

                // With nothing to upload, the sync log records the last server log received, and
                // the queued async actions run at once.
                if (lastOutgoingMergedLog == null)
                {
                    using (var tr = _databseConnection.BeginTransaction())
                    {
                        newSyncLog.ServerLogId = lastIncomingLogId;
                        updateSynchronizationLogAndInsert(newSyncLog, tr);
                        tr.Commit();
                    }
                    executeAsyncActions(onCompleted);
                }
                else
                {
                    synchronizationStateChanged(SynchronizationStep.UploadingLogsToServer, null);
                    // After a successful upload, the sync log records the newest uploaded log's id
                    // as ServerLogId, so the next GetLogs starts after this client's own logs.
                    Action onUploadSucceded = () =>
                    {
                        synchronizationStateChanged(SynchronizationStep.LogsUploadedSuccesfully, null);
                        if (lastOutgoingMergedLog == null && lastSynchronizationLog != null)
                        {
                            newSyncLog.ServerLogId = lastSynchronizationLog.ServerLogId;
                        }
                        else if (lastOutgoingMergedLog == null && lastSynchronizationLog == null)
                        {
                            newSyncLog.ServerLogId = Guid.Empty;
                        }
                        else
                        {
                            newSyncLog.ServerLogId = lastOutgoingMergedLog.Id;
                        }


                        // The sync log and the outgoing async actions are written only after the
                        // upload succeeds, in one transaction. A failed upload therefore leaves
                        // neither, and the next run resends from the older sync log.
                        using (var tr = _databseConnection.BeginTransaction())
                        {
                            updateSynchronizationLogAndInsert(newSyncLog, tr);
                            insertAsyncActions(getOutgoingAsyncActionsFromLogs("MergedOutgoingLog"), tr);
                            tr.Commit();
                        }

                        executeAsyncActions(onCompleted);
                    };


                    Action<UploadLogsError, string> onFailToUploadLogs = null;
                    onFailToUploadLogs = (errorType, error) =>
                    {
                        // onFail is invoked directly on this path and on the GetLogs failure path,
                        // so callers must pass a non-null onFail.
                        synchronizationStateChanged(SynchronizationStep.LogsUploadedWithError, new LogsUploadedWithErrorProgressReport
                        {
                            ErrorType = errorType,
                            ErrorMessage = error
                        });
                        synchronizationFinished();
                        onFail(SynchronizationStep.LogsUploadedWithError, new LogsUploadedWithErrorProgressReport
                        {
                            ErrorType = errorType,
                            ErrorMessage = error
                        });
                    };
                    // Sends the last known server log id together with the contents of
                    // MergedOutgoingLog.
                    _serverConector.UploadLogs(lastIncomingLogId, getLogRepository("MergedOutgoingLog"), onUploadSucceded, onFailToUploadLogs);
                }
            }, (erorr, errorMessage) =>
            {
                // A failed fetch leaves the staging tables cleared at the start of Synchronize,
                // and no transaction has been opened.
                synchronizationStateChanged(SynchronizationStep.GetLogsWithErrors, new GetLogsWithErrorsProgressReport
                {
                    ErrorType = erorr,
                    ErrorMessage = errorMessage
                });
                synchronizationFinished();
                onFail(SynchronizationStep.GetLogsWithErrors, new GetLogsWithErrorsProgressReport
                {
                    ErrorType = erorr,
                    ErrorMessage = errorMessage
                });
            });
        }

        /// <summary>
        /// Runs the queued actions strictly one after another: each completion callback removes the
        /// finished action from the list and starts the next. The list is reversed so that the
        /// lowest Id sits last and can be popped from the end. For example, Ids 3, 5 and 9 become
        /// 9, 5, 3 and run as 3, then 5, then 9.
        /// </summary>
        private void executeAsyncActions(Action<SynchronizationCompletedResults> onCompleted)
        {
            List<AsyncAction> actionToExecute = readAllAsyncActions().Reverse<AsyncAction>().ToList();
            var action = actionToExecute.LastOrDefault();
            // The total is captured before any action runs; the progress reports derive their
            // positions from it.
            int numberofActionsToExecute = actionToExecute.Count;

            // Captured by the callback and set on any failure, so one failed action makes the
            // final result WithErrors.
            bool hasErrosDuringExecution = false;
            if (action != null)
            {
                var actionWrapper = getWrapperForAction(action);
                synchronizationStateChanged(SynchronizationStep.ExecutingAsyncActions, new ExecutingAsyncActionsProgressReport
                {
                    NumberOfActionsToExecute = numberofActionsToExecute
                });

                // Declared as null first so that the lambda can pass itself as the callback when
                // it starts the next action.
                Action<AsyncActionResult, object> afterExecuteAsyncAction = null;
                afterExecuteAsyncAction = (result, additionalData) =>
                {
                    // Executing is computed while the finished action is still in the list. With 3
                    // queued, the first finish reports 3 - 3 = 0, and the start of the second
                    // reports 3 - 2 = 1.
                    var executionFinishedProgressReport = new FinishedAsyncActionProgressReport()
                    {
                        Result = result,
                        AdditionalData = additionalData,
                        ToExecute = numberofActionsToExecute,
                        Executing= numberofActionsToExecute - actionToExecute.Count,
                        AsyncActionParameters = action.Data
                    };

                    if (result == AsyncActionResult.Succesfull)
                    {
                        // Only successful actions are deleted from AsyncAction. Failed ones stay
                        // queued, so HasUnsynchronizedChanges keeps returning true and the next
                        // synchronization runs them again.
                        removeAction(action);
                        synchronizationStateChanged(SynchronizationStep.AsyncActionExecutedSuccesfully, executionFinishedProgressReport);
                    }
                    else
                    {
                        synchronizationStateChanged(SynchronizationStep.AsyncActionExecutedWithError, executionFinishedProgressReport);
                        hasErrosDuringExecution = true;
                    }

                    // The finished action is dropped from the in-memory list whatever the result,
                    // so a failed action is not retried in this run.
                    actionToExecute.RemoveAt(actionToExecute.Count - 1);
                    action = actionToExecute.LastOrDefault();
                    if (action != null)
                    {
                        var begginExecutionProgressReport = new StartedAsyncActionProgressReport()
                        {
                            ToExecute = numberofActionsToExecute,
                            Executing = numberofActionsToExecute - actionToExecute.Count,
                            AsyncActionParameters = action.Data
                        };
                        synchronizationStateChanged(SynchronizationStep.ExecutingAsyncActions, begginExecutionProgressReport);
                        actionWrapper = getWrapperForAction(action);
                        actionWrapper.ExecuteAction(action.Data, afterExecuteAsyncAction);
                    }
                    else
                    {
                        // Progress is reported before synchronizationFinished clears the callback.
                        // The flag is cleared before onCompleted, so that handler can already
                        // write locally; the server flag is reset after it.
                        synchronizationStateChanged(SynchronizationStep.SynchronizationCompleted, null);

                        var completedStatus = SynchronizationCompletedResults.Succesfull;
                        if (hasErrosDuringExecution)
                        {
                            completedStatus = SynchronizationCompletedResults.WithErrors;
                        }
                        synchronizationFinished();
                        onCompleted?.Invoke(completedStatus);
                        _hasChangesOnServer = false;
                        raiseSynchronizationCompleted(completedStatus);
                    }
                };

                // Starts the chain; later actions are started from inside afterExecuteAsyncAction.
                actionWrapper.ExecuteAction(action.Data, afterExecuteAsyncAction);
            }
            else
            {
                // With no queued actions the run ends as successful, in the same order as the
                // completion branch above.
                synchronizationFinished();
                onCompleted?.Invoke(SynchronizationCompletedResults.Succesfull);
                _hasChangesOnServer = false;
                raiseSynchronizationCompleted(SynchronizationCompletedResults.Succesfull);
            }
        }

        /// <summary>
        /// Ends the synchronization state; every path that finishes Synchronize calls this before
        /// notifying the caller.
        /// </summary>
        private void synchronizationFinished()
        {
            SynchronizationInProgress = false;
            _progressDuringSynchronization = null;
        }

        /// <summary>
        /// Progress is forwarded only while a synchronization has set a callback, so calls outside
        /// a run do nothing.
        /// </summary>
        private void synchronizationStateChanged(SynchronizationStep step, object data)
        {
            if (_progressDuringSynchronization != null)
            {
                _progressDuringSynchronization.Invoke(step, data);
            }
        }

        /// <summary>
        /// Reads the table in pages of at most maxNumberOfLogsInMemory rows, each page starting
        /// after the last OrderNumber seen, and stops at the first empty page. Each log is applied
        /// to its entity table and written again into Log, so applied server changes also become
        /// part of the local log.
        /// </summary>
        private void applyLogs(string logTableName, SqliteTransaction tr)
        {
            long lastOrderNumber = 0;
            using (var command = _databseConnection.CreateCommand())
            {
                command.Transaction = tr;
                while (true)
                {
                    var logs = command.QueryLog("SELECT  * FROM " + logTableName + " WHERE OrderNumber > @OrderNumber LIMIT @MaxRecords", _jsonSerializer,
                        new { OrderNumber = lastOrderNumber, MaxRecords = maxNumberOfLogsInMemory });

                    if (logs.Count == 0)
                    {
                        // pages has no more data
                        break;
                    }
                    foreach (var log in logs)
                    {
                        if (log.Type == LogType.Insert)
                        {
                            command.Insert(log.Data, log.EntityType);
                        }

                        if (log.Type == LogType.Update)
                        {
                            command.Update(log.Data, log.EntityType);
                        }

                        if (log.Type == LogType.Delete)
                        {
                            command.Delete(log.Data, log.EntityType);
                        }

                        // Re-logging into Log keeps the local log complete;
                        // HasUnsynchronizedChanges and the next OutgoingLog copy both read Log.
                        command.Log(log.Data, log.Type, log.EntityType, _jsonSerializer, "Log");
                    }

                    // The next page starts after the last OrderNumber of this one; with 1000 rows
                    // per page, 2500 logs take three pages and a fourth, empty read ends the loop.
                    lastOrderNumber = logs.Last().OrderNumber;
                }
            }
        }

        /// <summary>
        /// Runs the synchronization-marked migration scripts and copies the log rows they create
        /// into MergedOutgoingLog, so those changes are uploaded in this same run.
        /// </summary>
        private void runMigrationScriptsOnNewData(SqliteTransaction tr)
        {
            using (var command = _databseConnection.CreateCommand())
            {
                command.Transaction = tr;
                //The change log that has been applied the last time the migration scripts was executed
                var lastLocalLogOrderNumber = command.QueryLog("SELECT * FROM Log ORDER BY OrderNumber DESC LIMIT 1", _jsonSerializer).FirstOrDefault()?.OrderNumber ?? 0;

                // The attribute is checked on the script's concrete type with inherit set to
                // false, so it is not inherited from a base class.
                var migrationScriptsToRunOnSync = _dataMigrator.MigrationScripts.Where(x => x.MigrationScript.GetType().IsDefined(typeof(RunMigrationScriptOnSynchronizationAttribute), false));
                _dataMigrator.RunMigrationScripts(migrationScriptsToRunOnSync, tr);

                // Copies only the logs written by the migration scripts into the upload table, in
                // their original order.
                command.CommandText = @"
                                INSERT INTO MergedOutgoingLog 
                                SELECT *
                                FROM Log
                                WHERE OrderNumber > @lastLocalLogOrderNumber
                                ORDER BY OrderNumber
                            ";
                command.Parameters.Add(new SqliteParameter("@lastLocalLogOrderNumber", lastLocalLogOrderNumber));
                command.ExecuteNonQuery();
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// LocalLogId becomes the newest Log row inside the given transaction, which marks where
        /// the next OutgoingLog copy starts. Guid.Empty ids are stored as NULL, which the readers
        /// turn back into Guid.Empty.
        /// </summary>
        private void updateSynchronizationLogAndInsert(SynchronizationLog newSyncLog, SqliteTransaction tr)
        {
            using (var command = _databseConnection.CreateCommand())
            {
                command.Transaction = tr;
                var lastlocalLog = command.QueryLog("SELECT * FROM Log ORDER BY OrderNumber DESC LIMIT 1", _jsonSerializer)
                .FirstOrDefault();

                newSyncLog.LocalLogId = lastlocalLog == null ? Guid.Empty : lastlocalLog.Id;

                command.CommandText = "INSERT INTO SynchronizationLog (LocalLogId, ServerLogId, StartedAt, ForceReset) VALUES (@LocalLogId, @ServerLogId, @StartedAt, @ForceReset)";
                command.Parameters.Add(new SqliteParameter("@LocalLogId", newSyncLog.LocalLogId == Guid.Empty ? null : newSyncLog.LocalLogId.ToString()));
                command.Parameters.Add(new SqliteParameter("@ServerLogId", newSyncLog.ServerLogId == Guid.Empty ? null : newSyncLog.ServerLogId.ToString()));
                command.Parameters.Add(new SqliteParameter("@StartedAt", newSyncLog.StartedAt));
                command.Parameters.Add(new SqliteParameter("@ForceReset", newSyncLog.ForceReset));
                command.ExecuteNonQuery();
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// Maps each row by column name rather than position, so the query may select columns in
        /// any order; columns that are not listed are ignored.
        /// </summary>
        private List<SynchronizationLog> querySynchronizationLog(string query)
        {
            var entities = new List<SynchronizationLog>();

            using (var command = _databseConnection.CreateCommand())
            {
                command.CommandText = query;

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var entity = new SynchronizationLog();

                        // different orm return data after different rules.
                        // Dapper returns data ordered by the order in the queri selected: SELECT b,a FROM
                        // Massive orm returns data ordered by the entities properties
                        // we therefore need to loop columns
                        for (var i = 0; i < reader.FieldCount; i++)
                        {
                            string columnName = reader.GetName(i);

                            if (columnName == "Id")
                            {
                                entity.Id = (long)reader.GetInt64(i);
                            }

                            if (columnName == "ServerLogId")
                            {
                                // A NULL id, as written for Guid.Empty, is read back as
                                // Guid.Empty.
                                if (reader.IsDBNull(i))
                                {
                                    entity.ServerLogId = Guid.Empty;
                                }
                                else
                                {
                                    entity.ServerLogId = new Guid(reader.GetString(i));
                                }
                            }
                            if (columnName == "LocalLogId")
                            {
                                if (reader.IsDBNull(i))
                                {
                                    entity.LocalLogId = Guid.Empty;
                                }
                                else
                                {
                                    entity.LocalLogId = new Guid(reader.GetString(i));
                                }
                            }
                            if (columnName == "StartedAt")
                            {
                                entity.StartedAt = (DateTime)reader.GetDateTime(i);
                            }
                            if (columnName == "ForceReset")
                            {
                                entity.ForceReset = reader.GetBoolean(i);
                            }
                        }
                        entities.Add(entity);
                    }
                }
            }

            return entities;
        }

        /// <summary>
        /// Stores each action's data as JSON under its full runtime type name, and writes the new
        /// row id back into action.Id so the action can be deleted later.
        /// </summary>
        private void insertAsyncActions(List<AsyncAction> actions, SqliteTransaction tr)
        {
            using (var command = _databseConnection.CreateCommand())
            {
                command.Transaction = tr;
                command.CommandText = "INSERT INTO AsyncAction (ActionType, Data) VALUES(@ActionType, @Data); SELECT last_insert_rowid();";
                foreach (var action in actions)
                {
                    command.Parameters.Add(new SqliteParameter("@ActionType", action.Data.GetType().FullName));
                    command.Parameters.Add(new SqliteParameter("@Data", _jsonSerializer.Serialize(action.Data)));
                    action.Id = (long)command.ExecuteScalar();
                    command.Parameters.Clear();
                }
            }
        }

        /// <summary>
        /// Reads the queue in insertion order. LogHelper rebuilds the type from its stored name,
        /// and JsonConvert deserializes the data into that type.
        /// </summary>
        private List<AsyncAction> readAllAsyncActions()
        {
            List<AsyncAction> hashOfAlreadyExecuted = new List<AsyncAction>();

            using (var command = _databseConnection.CreateCommand())
            {
                command.CommandText = "SELECT Id, ActionType, Data FROM AsyncAction ORDER BY Id";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var action = new AsyncAction();
                        action.Id = reader.GetInt64(0);
                        action.ActionType = LogHelper.GetEntityTypeFromString(reader.GetString(1));
                        action.Data = JsonConvert.DeserializeObject(reader.GetString(2), action.ActionType);

                        hashOfAlreadyExecuted.Add(action);
                    }
                }
            }

            return hashOfAlreadyExecuted;
        }

        /// <summary>
        /// Runs without a transaction, so each successful action is removed from the queue at once.
        /// </summary>
        private void removeAction(AsyncAction action)
        {
            using (var command = _databseConnection.CreateCommand())
            {
                command.CommandText = "DELETE FROM AsyncAction WHERE Id = @Id";
                command.Parameters.Add(new SqliteParameter("@Id", action.Id));
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Finds the OrderNumber of fromLogId; an id not found in Log leaves it at 0, so every log
        /// is clamped. CreationDate values below minDate are raised to it and values above maxDate
        /// are lowered to it. Example: with a max of 10:00 server time, a log stamped 10:05 becomes
        /// 10:00.
        /// </summary>
        private void updateLogTimes(SqliteCommand command, Guid fromLogId, DateTime minDate, DateTime maxDate)
        {
            long fromIndex = 0;
            command.CommandText = "SELECT OrderNumber FROM Log WHERE  Id = @FromLogId";
            command.Parameters.Add(new SqliteParameter("@FromLogId", fromLogId.ToString()));
            var result = command.ExecuteScalar();
            if (result != null)
            {
                fromIndex = (long)result;
            }

            command.CommandText = "SELECt COUNT(*) FROM Log WHERE (CreationDate < @MinDate OR CreationDate > @MaxDate)  AND OrderNumber > @OrderNumber";
            command.Parameters.Add(new SqliteParameter("@MinDate", minDate));
            command.Parameters.Add(new SqliteParameter("@MaxDate", maxDate));
            command.Parameters.Add(new SqliteParameter("@OrderNumber", fromIndex));

            // Raises stamps that are earlier than the previous synchronization's start.
            command.CommandText = "UPDATE Log SET CreationDate = @MinDate WHERE CreationDate < @MinDate AND OrderNumber > @OrderNumber";
            command.Parameters.Add(new SqliteParameter("@MinDate", minDate));
            command.Parameters.Add(new SqliteParameter("@OrderNumber", fromIndex));
            command.ExecuteNonQuery();

            // Lowers stamps that are later than the current server time.
            command.CommandText = "UPDATE Log SET CreationDate = @MaxDate WHERE CreationDate > @MaxDate AND OrderNumber > @OrderNumber";
            command.Parameters.Add(new SqliteParameter("@MaxDate", maxDate));
            command.Parameters.Add(new SqliteParameter("@OrderNumber", fromIndex));
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Empties only the four staging tables at the start of each run; Log, SynchronizationLog
        /// and AsyncAction keep their rows.
        /// </summary>
        private void clearAllLogTables()
        {
            using (var command = _databseConnection.CreateCommand())
            {
                command.CommandText = @"
                    DELETE FROM IncomingLog;
                    DELETE FROM OutgoingLog;
                    DELETE FROM MergedIncomingLog;
                    DELETE FROM MergedOutgoingLog;
                ";

                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Guid.Empty or forceReset copies every local log. Otherwise only the logs after the last
        /// synchronized one are copied; if that id is missing from Log, the subquery yields NULL
        /// and no row matches.
        /// </summary>
        private void updateOutgoingLogTable(SqliteCommand command, Guid fromLogId, bool forceReset)
        {
            if (fromLogId == Guid.Empty || forceReset)
            {
                command.CommandText = "INSERT INTO OutgoingLog SELECT * FROM Log ORDER BY OrderNumber";
            }
            else
            {
                command.CommandText = "INSERT INTO OutgoingLog SELECT * FROM Log WHERE OrderNumber > (SELECT OrderNumber FROM Log WHERE  Id = @OutgoingFromLogId ) ORDER BY OrderNumber";
                command.Parameters.Add(new SqliteParameter("@OutgoingFromLogId", fromLogId.ToString()));
            }

            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Takes the newest SynchronizationLog by Id; no rows or a NULL ServerLogId give
        /// Guid.Empty.
        /// </summary>
        private Guid GetServerLogId()
        {
            string lastResetlID = null;
            using (var command = _databseConnection.CreateCommand())
            {
                command.CommandText = "SELECT ServerLogId FROM SynchronizationLog ORDER BY Id DESC LIMIT 1;";
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        if (reader.HasRows && !reader.IsDBNull(0))
                        {
                            lastResetlID = reader.GetString(0);
                        }
                    }
                }

            }
            if (lastResetlID == null)
            {
                return Guid.Empty;
            }
            else
            {
                return new Guid(lastResetlID);
            }
        }

        /// This is a workarround for the problem that might occure when two mobile phones create logs at the same time to each other.
        /// When the two clients syncrhonizes with server then they will first recive each others logs and store the in the IncomingLog.
        /// If an log is generate on the server where the client is not synchronized yet then it might appear before the logs from the
        /// client. It will then be placed before logs from teh other client in the MergedIncomingLog table, since prioritize logs from
        /// the server. When the logs returns to the client it will appear after the logs from other users. This is a problem for lookup 
        /// tables for example. Therefore the MergedLogTable will be reordered when applied to all entities.
        private void assignNewIdsToLogs(SqliteCommand command, string logTableName)
        {
            // All order numbers are read first, because the same command cannot run the updates
            // while its reader is still open.
            List<long> orderedNumbers = new List<long>();

            command.CommandText = "SELECT OrderNumber FROM " + logTableName;
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    orderedNumbers.Add(reader.GetInt64(0));
                }
            }

            // Each row, matched by its unique OrderNumber, gets a new GUID; ordering is untouched,
            // only the ids change.
            command.CommandText = "UPDATE " + logTableName + " SET Id = @Id WHERE OrderNumber = @OrderNumber";
            foreach (var orderNumber in orderedNumbers)
            {
                command.Parameters.Add(new SqliteParameter("@OrderNumber", orderNumber));
                command.Parameters.Add(new SqliteParameter("@Id", Guid.NewGuid().ToString()));
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// When logs are recived from the server the AsyncService must extract data from the logs that might need further synchronization.
        /// When an image is created on the server, the guid/filename for the image must be stored localy, but the image must also be downloaded from
        /// the server.
        /// </summary>
        private List<AsyncAction> getIncomingAsyncActionsFromLogs(string incomingLogTable)
        {
            // Each registered provider inspects the whole table through a repository created
            // without a transaction.
            List<AsyncAction> actionsFromIncomingLogs = new List<AsyncAction>();

            foreach (var action in _registeredActions.Values)
            {

                // ActionType is the runtime type of the returned object, and getWrapperForAction
                // later uses it as the lookup key, so providers must return objects of their
                // registered type.
                actionsFromIncomingLogs.AddRange(action.ProcessIncomingLogs(getLogRepository(incomingLogTable)).Select(x => new AsyncAction
                {
                    ActionType = x.GetType(),
                    Data = x
                }));

            }

            return actionsFromIncomingLogs;
        }

        /// <summary>
        /// The same collection as for incoming logs, but each provider's outgoing handler reads the
        /// uploaded merged logs.
        /// </summary>
        private List<AsyncAction> getOutgoingAsyncActionsFromLogs(string outgoingLogTable)
        {
            List<AsyncAction> actionsFromOutgoingLogs = new List<AsyncAction>();
            foreach (var action in _registeredActions.Values)
            {

                actionsFromOutgoingLogs.AddRange(action.ProcessOutgoingLogs(getLogRepository(outgoingLogTable)).Select(x => new AsyncAction
                {
                    ActionType = x.GetType(),
                    Data = x
                }));

            }

            return actionsFromOutgoingLogs;
        }

        /// <summary>
        /// Throws KeyNotFoundException when the stored action type was never registered in this
        /// instance.
        /// </summary>
        private AsyncActionWrapper getWrapperForAction(AsyncAction action)
        {
            return _registeredActions[action.ActionType];

        }

        /// <summary>
        /// The log repository is used for reading, inserting and deleting Log records.
        /// The logs are deletet after they are beeing applied to the database
        /// </summary>
        private LogRepository getLogRepository(string logTableName, SqliteTransaction transaction = null)
        {
            // Creates a new repository over the named table; it joins the given transaction, or
            // none when transaction is null.
            return new LogRepository(_databseConnection, transaction,_jsonSerializer, logTableName);
        }

        /// <summary>
        /// Handlers run synchronously on the calling thread, after the write has finished.
        /// </summary>
        private void raiseNewChanges(ChangesSource changesSource)
        {
            if (NewChanges != null)
            {
                NewChanges.Invoke(changesSource);
            }
        }

        /// <summary>
        /// Handlers run synchronously after the onCompleted callback has been invoked.
        /// </summary>
        private void raiseSynchronizationCompleted(SynchronizationCompletedResults results)
        {
            if (SynchronizationCompleted != null)
            {
                SynchronizationCompleted.Invoke(results);
            }
        }
    }
}

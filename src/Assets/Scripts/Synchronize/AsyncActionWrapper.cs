/*
 * Calls an object that implements some closed form of IAsyncActionProvider<> without knowing its
 * type argument. The constructor looks up the object's Execute, ProcessIncomingLogs and
 * ProcessOutgoingLogs methods once through reflection, and they are invoked later. The two process
 * methods copy whatever sequence the target returns into a List<object>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace SqliteExtensions.Synchronization
{
	public class AsyncActionWrapper
	{
		private object _asyncAction;
		private Type parameterType;
		public MethodInfo _executeActionMethodInfo;
		public MethodInfo _processIncomingLogs;
		public MethodInfo _processOutgoingLogs;

		public AsyncActionWrapper(object asyncAction)
		{
			var isIAsyncAction = false;
			// Any interface whose generic definition is IAsyncActionProvider<> qualifies, whatever
			// its type argument.
			foreach(var @interface in asyncAction.GetType().GetInterfaces())
			{
				if (@interface.IsGenericType && @interface.GetGenericTypeDefinition() == typeof(IAsyncActionProvider<>))
					isIAsyncAction = true;
			}

			if (!isIAsyncAction)
				throw new ArgumentException(asyncAction.GetType().Name + " does not impelement IAsyncAction interface.");

			_asyncAction = asyncAction;
			// The lookups go by name only: GetMethod returns null when no public method has that
			// name, and throws AmbiguousMatchException when several overloads share it.
			_executeActionMethodInfo = asyncAction.GetType().GetMethod("Execute");
			_processIncomingLogs = asyncAction.GetType().GetMethod("ProcessIncomingLogs");
			_processOutgoingLogs = asyncAction.GetType().GetMethod("ProcessOutgoingLogs");
		}

		public void ExecuteAction(object parameters, Action<AsyncActionResult, object> onFinish)
		{
			// The arguments are passed by position as (parameters, onFinish).
			_executeActionMethodInfo.Invoke(_asyncAction, new object[] { parameters, onFinish });
		}

		public List<object> ProcessIncomingLogs(LogRepository incomingLogRepository)
		{
			var enumerable = _processIncomingLogs.Invoke(_asyncAction, new object[] { incomingLogRepository }) as IEnumerable;
			var mergedLogRepository = new List<object>();

			foreach(var log in enumerable)
			{
				mergedLogRepository.Add(log);
			}

			return mergedLogRepository;
		}

		public List<object> ProcessOutgoingLogs(LogRepository outgoingLogRepository)
		{
			var enumerable = _processOutgoingLogs.Invoke(_asyncAction, new object[] { outgoingLogRepository }) as IEnumerable;
			var mergedLogRepository = new List<object>();

			foreach (var log in enumerable)
			{
				mergedLogRepository.Add(log);
			}

			return mergedLogRepository;
		}
	}
}

using System;

namespace SqliteExtensions.Synchronization
{
	/// <summary>
	/// This event is fired when an async action is started to execute.
	/// </summary>
	public class StartedAsyncActionProgressReport
	{
		/// <summary>
		/// Number of async actions to be executed.
		/// </summary>
		public int ToExecute { get; set; }

		/// <summary>
		/// Number of async actions in execution time.
		/// </summary>
		/// <value>Number of async actions currently in exeution time.</value>
		public int Executing { get; set; }

		/// <summary>
		/// Gets the type of the async action.
		/// </summary>
		/// <value>The type of the async action.</value>
		public Type AsyncActionType { get; set; }

		/// <summary>
		/// Gets the parameters that will be informed to async action.
		/// </summary>
		/// <value>Async action parameters.</value>
		public object AsyncActionParameters { get; set; }
	}
}

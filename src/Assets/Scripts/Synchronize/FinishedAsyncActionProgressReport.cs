namespace SqliteExtensions.Synchronization
{
	/// <summary>
	/// This event does not mean that all async actions been executed, It fires when an async task is finished.
	/// </summary>
	public class FinishedAsyncActionProgressReport
	{
		/// <summary>Result type of async action execution.
		/// </summary>
		public AsyncActionResult Result { get; set; }

		/// <summary>
		/// Number of async actions to be executed.
		/// </summary>
		public int ToExecute { get; set; }

		/// <summary>Number of async actions in execution time.
		/// </summary>
		public int Executing { get; set; }

		/// <summary>Parameters informed when async actions has been executed.
		/// </summary>
		public object AsyncActionParameters { get; set; }

		/// <summary>Can be counter time or something.
		/// </summary>
		public object AdditionalData { get; set; }
	}
}

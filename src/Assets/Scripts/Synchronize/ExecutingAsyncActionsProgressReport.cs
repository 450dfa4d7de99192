using System.Linq;

namespace SqliteExtensions.Synchronization
{
	/// <summary>
	/// Fired when some async actions should be executed.
	/// This happens after getting logs from server are sent to client.
	/// 
	/// This means out incoming log has one or more actions in it and the action(s) or it's child actions
	/// have to executed. 
	/// 
	/// This phase also includes reverting local log back to  revert point if the server did not accept our log for some reason.
	/// </summary>
	public class ExecutingAsyncActionsProgressReport
	{
		/// <summary>
		/// Count set once for the phase. FinishedAsyncActionProgressReport then reports each action
		/// separately as it ends.
		/// </summary>
		public int NumberOfActionsToExecute { get; set; }
	}
}

/*
 * Pairs an `Article` with a download status for list display. Only a change of `Status` raises
 * change notification.
 */
using GALLANIX.MVVM;
using TELTALIA.Models;

namespace TELTALIA.ViewModels.Shared
{
	public class ArticleItemViewModel : BaseViewModel
	{
		public Article Article { get; set; }

		ArticleStatus _status;
		public ArticleStatus Status
		{
			get => _status;
			set
			{
				_status = value;
				NotifyPropertyChanged(nameof(Status));
			}
		}

        public enum ArticleStatus
        {
			Downloaded, ReadyToDwonload, HasUpdate
        }
	}
}

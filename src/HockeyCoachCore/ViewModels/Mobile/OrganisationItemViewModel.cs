/*
 * Bindable item that pairs one organisation with its list of article item view models. It raises a
 * change notification whenever either reference is replaced.
 */
using GALLANIX.MVVM;
using TELTALIA.Models;
using System.Collections.ObjectModel;
using TELTALIA.ViewModels.Shared;

namespace TELTALIA.ViewModels.Mobile
{
    public class OrganisationItemViewModel : BaseViewModel
    {
        private Organisation _organisation;
        private ObservableCollection<ArticleItemViewModel> _articles { get; set; }

        public OrganisationItemViewModel()
        {
            // Starting with an empty collection means Articles is not null for bindings until
            // something assigns null through the setter.
            _articles = new ObservableCollection<ArticleItemViewModel>();
        }

        public Organisation Organisation
        {
            get { return _organisation; }
            set
            {
                _organisation = value;
                NotifyPropertyChanged(nameof(Organisation));
            }
        }

        public ObservableCollection<ArticleItemViewModel> Articles
        {
            get { return _articles; }
            // Replacing the whole collection raises a notification for Articles; adding or
            // removing items relies on the collection's own change events.
            set
            {
                _articles = value;
                NotifyPropertyChanged(nameof(Articles));
            }
        }
    }
}

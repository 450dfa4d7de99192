/*
 * Wraps one Tag2 for display, holding a translated name, a removability flag and child synonym
 * entries, and keeps IsGroup equal to whether Synonyms has any item by listening to the
 * collection's changes.
 */
using GALLANIX.MVVM;
using TELTALIA.Models;
using System.Collections.ObjectModel;
using System.Linq;

namespace TELTALIA
{
    public class TagViewModel : BaseViewModel
    {
        private string displayName;
        private ObservableCollection<TagViewModel> synonyms;
        private bool canBeRemoved;
        private bool isGroup;

        public string DisplayName
        {
            get
            {
                return displayName;
            }

            set
            {
                displayName = value;
                NotifyPropertyChanged("DisplayName");
            }
        }

        public ObservableCollection<TagViewModel> Synonyms
        {
            get
            {
                return synonyms;
            }

            private set
            {
                synonyms = value;
                NotifyPropertyChanged("Synonyms");
            }
        }

        public bool CanBeRemoved
        {
            get
            {
                return canBeRemoved;
            }

            set
            {
                canBeRemoved = value;
                NotifyPropertyChanged("CanBeRemoved");
            }
        }

        public bool IsGroup
        {
            get
            {
                return isGroup;
            }

            private set
            {
                isGroup = value;
                NotifyPropertyChanged("IsGroup");
            }
        }

        public Tag2 Tag { get; }

        /// <summary>
        /// The synonyms collection is created here and its private setter is never called, so the
        /// CollectionChanged handler stays attached for the object's lifetime. Tag stays null with
        /// this constructor.
        /// </summary>
        public TagViewModel()
        {
            synonyms = new ObservableCollection<TagViewModel>();
            synonyms.CollectionChanged += Synonyms_CollectionChanged;
        }

        public TagViewModel(Tag2 tag): this()
        {
            Tag = tag;
        }

        /// <summary>
        /// Sets IsGroup only when its value actually flips, so adding a second synonym raises no
        /// extra notification.
        /// </summary>
        private void Synonyms_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (Synonyms.Any() && !IsGroup)
            {
                IsGroup = true;
            }

            if (!Synonyms.Any() && IsGroup)
            {
                IsGroup = false;
            }
        }
    }
}

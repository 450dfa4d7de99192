/*
 * Holds app-wide settings as bindable view models: a price for the coach version and a nested set
 * of creation limits. Each setter stores the value and then raises a property-changed notification
 * through the base class, so bound views refresh. The notification fires even when the new value
 * equals the old one. Defaults come from field initializers, so a fresh instance starts with a
 * price of 129 and limits of 1, 1, 1 and 2.
 */
using GALLANIX.MVVM;

namespace TELTALIA
{
    public class Configuration : BaseViewModel
    {
        /// <summary>
        /// Nothing here creates a default instance, so this stays null until a caller assigns it,
        /// and readers of CoachLimitedConfiguration must handle null.
        /// </summary>
        private CoachLimitedConfiguration coachLimitedConfiguration;
        public int CoachVersionPrice
        {
            get { return coachVersionPrice; }
            set
            {
                coachVersionPrice = value;
                // The string must match the property name exactly, or bound views listening for
                // this property will not refresh.
                NotifyPropertyChanged("CoachVersionPrice");
            }
        }
        public CoachLimitedConfiguration CoachLimitedConfiguration
        {
            get { return coachLimitedConfiguration; }
            set
            {
                coachLimitedConfiguration = value;
                NotifyPropertyChanged("CoachLimitedConfiguration");
            }
        }

        private int coachVersionPrice = 129;
    }

    public class CoachLimitedConfiguration : BaseViewModel
    {
        public int MaxNumberOfCreatedDrills
        {
            get { return maxNumberOfCreatedDrills; }
            set
            {
                maxNumberOfCreatedDrills = value;
                NotifyPropertyChanged("MaxNumberOfCreatedDrills");
            }
        }
        public int MaxNumberOfCreatedVideos
        {
            get { return maxNumberOfCreatedVideos; }
            set
            {
                maxNumberOfCreatedVideos = value;
                NotifyPropertyChanged("MaxNumberOfCreatedVideos");
            }
        }
        public int MaxNumberOfCreatedPackages
        {
            get { return maxNumberOfCreatedPackages; }
            set
            {
                maxNumberOfCreatedPackages = value;
                NotifyPropertyChanged("MaxNumberOfCreatedPackages");
            }
        }
        public int MaxNumberOfCreatedTeams
        {
            get { return maxNumberOfCreatedTeams; }
            set
            {
                maxNumberOfCreatedTeams = value;
                NotifyPropertyChanged("MaxNumberOfCreatedTeams");
            }
        }

        /// <summary>
        /// Defaults used until a setter overwrites them; teams start at 2 while the other limits
        /// start at 1.
        /// </summary>
        private int maxNumberOfCreatedDrills = 1;
        private int maxNumberOfCreatedVideos = 1;
        private int maxNumberOfCreatedPackages = 1;
        private int maxNumberOfCreatedTeams = 2;
    }
}

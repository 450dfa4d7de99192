/*
 * Holds the state of one calendar day cell for a team: its date, flags for today, Sunday and the
 * displayed month, the packages and notes on that day, and attribute statistics. Each property
 * setter raises a change notification so bound views refresh. Statistics are reloaded from the
 * repository whenever the Packages collection changes, using the Date and team stored by SetData.
 * SetData should therefore run before packages are added.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using GALLANIX;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using Zenject;

namespace TELTALIA.ViewModels.Coach
{
    public class CalendarDayViewModel : BaseViewModel
    {
        private ObservableCollection<PackageInCalendar> _packages;
        private ObservableCollection<Note> _notes;
        private DayAttributesStatistics _attributesStatistics;
        private IAttributesStatisticsRepository _attributesStatisticsRepsoitory;
        private bool _showStatistics;
        private Team _team;
        private DateTime _date;
        private bool _isCurrentDay, _isSunday,_isCurrentMonth;

        /// <summary>
        /// Derived from Date: a date on the 5th of a month gives 5. The Date setter raises this
        /// property's notification because it has no setter of its own.
        /// </summary>
        public int DayOfTheMonth
        {
            get { return Date.Day; }
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                _date = value;
                NotifyPropertyChanged("Date");
                NotifyPropertyChanged("DayOfTheMonth");
            }
        }

        public bool IsCurrentDay
        {
            get { return _isCurrentDay; }
            set
            {
                _isCurrentDay = value;
                NotifyPropertyChanged("IsCurrentDay");
            }
        }

        public bool IsSunday
        {
            get { return _isSunday; }
            set
            {
                _isSunday = value;
                NotifyPropertyChanged("IsSunday");
            }
        }

        public bool IsCurrentMonth
        {
            get { return _isCurrentMonth; }
            set
            {
                _isCurrentMonth = value;
                NotifyPropertyChanged("IsCurrentMonth");
            }
        }

        public ObservableCollection<PackageInCalendar> Packages
        {
            get { return _packages; }
            set
            {
                // Detaching from the old collection stops its later changes from reloading this
                // day's statistics.
                if (_packages != null)
                {
                    _packages.CollectionChanged -= packages_CollectionChanged;
                }

                _packages = value;

                if (_packages != null)
                {
                    _packages.CollectionChanged += packages_CollectionChanged;
                }

                NotifyPropertyChanged("Packages");
            }
        }
        
        public ObservableCollection<Note> Notes
        {
            get { return _notes; }
            set
            {

                // Notes gets no collection-changed handler, so editing notes never reloads
                // statistics.
                _notes = value;

                NotifyPropertyChanged("Notes");
            }
        }

        public DayAttributesStatistics AttributesStatistics
        {
            get
            {
                return _attributesStatistics;
            }
            set
            {
                _attributesStatistics = value;
                NotifyPropertyChanged("AttributesStatistics");
            }
        }

        public bool ShowStatistics
        {
            get
            {
                return _showStatistics;
            }
            set
            {
                _showStatistics = value;
                NotifyPropertyChanged("ShowStatistics");
            }
        }

        /// <summary>
        /// Date stays at its default and the team stays null until SetData is called.
        /// </summary>
        public CalendarDayViewModel(IAttributesStatisticsRepository attributesStatisticsRepsoitory)
        {
            // Going through the property setter attaches the collection-changed handler, while
            // Notes only sets its field.
            Packages = new ObservableCollection<PackageInCalendar>();
            _notes = new ObservableCollection<Note>();
            _attributesStatisticsRepsoitory = attributesStatisticsRepsoitory;
        }

        public CalendarDayViewModel(IAttributesStatisticsRepository attributesStatisticsRepsoitory, DateTime date, DateTime currentMonth,Team team)
        {
            Packages = new ObservableCollection<PackageInCalendar>();
            _notes = new ObservableCollection<Note>();
            _attributesStatisticsRepsoitory = attributesStatisticsRepsoitory;
            SetData(date, currentMonth, team);
        }

        public void SetData(DateTime date, DateTime currentMonth, Team team)
        {
            Date = date;
            _team = team;
            // IsCurrentDay is true only when the date equals the value GetDate returns for the
            // current time.
            IsCurrentDay = date == DateTime.Now.GetDate();
            // Only the month number is compared, so the year of the date plays no part.
            IsCurrentMonth = date.Month == currentMonth.Month;
            IsSunday = date.DayOfWeek == DayOfWeek.Sunday;
        }

        private void packages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every add, remove, replace or reset triggers one repository call for the whole day
            // and team.
            AttributesStatistics = _attributesStatisticsRepsoitory.GetStatisticsForDay(Date, _team);
            // Raising Packages again lets bindings to the collection property refresh after its
            // contents change.
            NotifyPropertyChanged("Packages");
        }
    }
}

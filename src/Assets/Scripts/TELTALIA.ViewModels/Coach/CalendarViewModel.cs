/*
 * Runs a coach's month calendar: a fixed grid of 35 day cells (five Monday-first weeks) shows, for
 * the selected team, each day's packages, notes and attribute statistics, plus one separate detail
 * cell for the chosen day. NavigateTo picks the displayed month and restores the team from user
 * settings. It then fills the grid through setMonth, subscribes to repository change events and
 * selects today. NavigateFrom unsubscribes and saves the team. Changing team or month refills the
 * grid and re-selects a cell by date, which copies that cell into CurrentCalendarDay. Edits pass a
 * license check and go to the repositories, and the change handlers patch the matching grid cells
 * and the detail cell in place rather than reloading the month.
 */
using System;
using GALLANIX.MVVM;
using System.Linq;
using System.Collections.Generic;
using TELTALIA.Models;
using TELTALIA.DataAccess;
using GALLANIX;
using GALLANIX.Localization;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace TELTALIA.ViewModels.Coach
{
    public class CalendarViewModel : BaseViewModel
    {
        private ITeamRepository _teamRepository;
        private IPackageInCalendarRepository _packageInCalendarRepository;
        private IPackageRepository _packageRepository;
        private INoteRepository _calendarEventRepository;
        private IAttributesStatisticsRepository _attributesStatisticsRepository;
        /// <summary>
        /// Holds the user right checked before every edit, and the preferences in which the
        /// selected team id is kept between visits.
        /// </summary>
        IUSerSettings _userSettings;

        /// <summary>
        /// First day of the displayed month; setMonth reads this field directly for the start
        /// weekday and the month length.
        /// </summary>
        private DateTime _currentMonth;
        private List<CalendarDayViewModel> _calendarDays;
        private ObservableCollection<Team> _teams;
        private CalendarDayViewModel _selectedCalendarDay;
        /// <summary>
        /// A separate instance built from SelectedCalendarDay, not one of the grid cells, so every
        /// change to a day must reach both it and the grid.
        /// </summary>
        private CalendarDayViewModel _currentCalendarDay;
        private Team _selectedTeam;
        /// <summary>
        /// Set in NavigateTo; the command handlers and the license checks call it, so they rely on
        /// NavigateTo having run first.
        /// </summary>
        private Action<String, Object[]> _navigationRequest;
        private bool _showStatistics;

        public List<CalendarDayViewModel> CalendarDays
        {
            get
            {
                return _calendarDays;
            }

            set
            {
                _calendarDays = value;
                NotifyPropertyChanged("CalendarDays");
            }
        }

        public CalendarDayViewModel SelectedCalendarDay
        {
            get
            {
                return _selectedCalendarDay;
            }

            set
            {
                _selectedCalendarDay = value;
                if (_selectedCalendarDay != null)
                {
                    // A fresh cell with its own copies of the package and note lists, so removing
                    // an item from the grid cell does not remove it here; when the value is null,
                    // CurrentCalendarDay keeps its previous day.
                    CurrentCalendarDay = new CalendarDayViewModel(_attributesStatisticsRepository, _selectedCalendarDay.Date, DateTime.Now, SelectedTeam);

                    CurrentCalendarDay.Packages = new ObservableCollection<PackageInCalendar>(_selectedCalendarDay.Packages);
                    CurrentCalendarDay.Notes = new ObservableCollection<Note>(_selectedCalendarDay.Notes);
                }
                NotifyPropertyChanged("SelectedCalendarDay");
            }
        }

        public CalendarDayViewModel CurrentCalendarDay
        {
            get
            {
                return _currentCalendarDay;
            }

            set
            {
                _currentCalendarDay = value;
                NotifyPropertyChanged("CurrentCalendarDay");
            }
        }

        public ObservableCollection<Team> Teams
        {
            get
            {
                return _teams;
            }

            set
            {
                _teams = value;
                NotifyPropertyChanged("Teams");
            }
        }

        public Team SelectedTeam
        {
            get
            {
                return _selectedTeam;
            }

            set
            {
                _selectedTeam = value;
                // Refills the grid for the new team, then re-selects by date: today on first
                // selection, otherwise the date already selected; if that date is not among the 35
                // cells, FirstOrDefault yields null and the detail cell stays as it was.
                this.setMonth(CurrentMonth);
                if (SelectedCalendarDay == null)
                {
                    SelectedCalendarDay = CalendarDays.FirstOrDefault(x => x.Date == DateTime.Now.GetDate());
                }
                else
                {
                    SelectedCalendarDay = CalendarDays.FirstOrDefault(x => x.Date == SelectedCalendarDay.Date);
                }
                NotifyPropertyChanged("SelectedTeam");
            }
        }

        public DateTime CurrentMonth
        {
            get
            {
                return _currentMonth;
            }

            set
            {
                _currentMonth = value;
                NotifyPropertyChanged("CurrentMonth");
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
                // Pushes the flag into each of the 35 grid cells (not the detail cell); setMonth
                // sets it again on reloaded cells while it is on.
                foreach (var day in CalendarDays)
                {
                    day.ShowStatistics = value;
                }
                NotifyPropertyChanged("ShowStatistics");
            }
        }

        public Localizator Localizator { get; set; }

        #region [ Commands ]

        public ICommand PreviousCommand { get; private set; }

        public ICommand NextCommand { get; private set; }

        public ICommand OpenPackageDetailsCommand { get; private set; }

        public ICommand AddNoteCommand { get; private set; }

        public ICommand EditNoteCommand { get; private set; }

        #endregion
        #region [ Life cicle ]

        public CalendarViewModel(ITeamRepository teamRepository, 
                                 IPackageInCalendarRepository packageInCalendarRepository, 
                                 IPackageRepository packageRepository, 
                                 INoteRepository calendarEventRepository,
                                 IAttributesStatisticsRepository attributesStatisticsRepository, 
                                 IUSerSettings userSettings,
                                 Localizator localizator)
        {
            _teamRepository = teamRepository;
            _packageInCalendarRepository = packageInCalendarRepository;
            _packageRepository = packageRepository;
            _calendarEventRepository = calendarEventRepository;
            _attributesStatisticsRepository = attributesStatisticsRepository;
            _userSettings = userSettings;
            this.Localizator = localizator;
            var days = new List<CalendarDayViewModel>();
            // Five weeks of seven days; the cells are created once and reused, and setMonth only
            // rewrites their data through SetData, so the list bound to the view stays the same
            // instance.
            for (int i = 0; i < 35; i++)
            {
                days.Add(new CalendarDayViewModel(_attributesStatisticsRepository));
            }
            CalendarDays = days;
            this.Teams = new ObservableCollection<Team>();
            PreviousCommand = new BaseCommand(execute_Previous);
            NextCommand = new BaseCommand(execute_Next);
            OpenPackageDetailsCommand = new BaseCommand(execute_OpenPackageDetails);
            AddNoteCommand = new BaseCommand(execute_AddNote);
            EditNoteCommand = new BaseCommand(execute_EditNote);
        }
        
        #endregion
        #region [ INavigationAware ]

        public new void NavigateFrom(Action navigationEnded)
        {
            // Undoes the subscriptions made in NavigateTo; because NavigateTo adds them on every
            // visit, skipping this would make each change run the handlers once per past visit.
            _packageRepository.PackagesChanged -= packages_Changed;
            _calendarEventRepository.CalendarEventsChanged -= calendarEvents_Changed;
            if (this.SelectedTeam != null)
            {
                // Stored as a string under the same key NavigateTo reads back.
                _userSettings.Preferences["SelectedTeamInCalendar"] = SelectedTeam.Id.ToString();
                _userSettings.Save();
            }
            navigationEnded();
        }

        public new void RequestNavigateFrom(Action navigateFrom)
        {
        }

        public new void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
        {
            _navigationRequest = navigationRequest;
            CurrentMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // If today's cell would fall past the 35th, the next month is shown, whose leading
            // cells include today. Example: a 31-day month starting Saturday gives 6 + 31 - 1 = 36
            // for the 31st, so the next month, starting Tuesday, is shown with the 31st as its
            // first cell.
            if (!willDayFitInMonth(CurrentMonth, DateTime.Now))
            {
                CurrentMonth = CurrentMonth.AddMonths(1);
            }
            this.ShowStatistics = false;
            this.Teams.Clear();
            foreach (var team in _teamRepository.GetAll())
            {
                Teams.Add(team);
            }
            string teamId = null;
            // An id that matches no team falls back to the first team (null if there are none); a
            // string that is not a Guid makes the Guid constructor throw FormatException.
            if (_userSettings.Preferences.TryGetValue("SelectedTeamInCalendar", out teamId))
            {
                // The SelectedTeam setter itself calls setMonth and re-selects a day.
                SelectedTeam = Teams.FirstOrDefault(x => x.Id == new Guid(teamId)) ?? Teams.FirstOrDefault();
            }
            else
            {
                SelectedTeam = Teams.FirstOrDefault();
            }
            setMonth(CurrentMonth);
            _packageRepository.PackagesChanged += packages_Changed;
            _calendarEventRepository.CalendarEventsChanged += calendarEvents_Changed;

            // Select current date by default
            SelectedCalendarDay = CalendarDays.First(x => x.Date == new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
        }

        #endregion
        #region [ Command handlers ]

        private void execute_EditNote(object o)
        {
            var calendarEvent = o as Note;
            // Passes the clicked note, or null if the parameter is not a Note, to the edit screen.
            _navigationRequest("EditCalendarEvent", new object[] { calendarEvent });
        }

        private void execute_Next(object o)
        {
            CurrentMonth = CurrentMonth.AddMonths(1);
            setMonth(_currentMonth);
            // Keeps the same date selected only if it is still one of the new grid's cells, such
            // as a leading or trailing day; otherwise SelectedCalendarDay becomes null while
            // CurrentCalendarDay still shows the old day. CurrentCalendarDay is used because the
            // selection may already be null.
            SelectedCalendarDay = CalendarDays.FirstOrDefault(x => x.Date == CurrentCalendarDay.Date);
        }

        private void execute_Previous(object o)
        {
            CurrentMonth = _currentMonth.AddMonths(-1);
            setMonth(CurrentMonth);
            SelectedCalendarDay = CalendarDays.FirstOrDefault(x => x.Date == CurrentCalendarDay.Date);
        }

        private void execute_OpenPackageDetails(object o)
        {
            PackageInCalendar package = o as PackageInCalendar;
            // The calendar entry's Id is looked up as a package Id, the same key packages_Changed
            // uses.
            Package pp = _packageRepository.GetById(package.Id);
            _navigationRequest("PackageDetails", new object[] { pp });
        }

        private void execute_AddNote(object o)
        {
            // Users with an expired coach right get the purchase screen with a localized message
            // instead; AddPackage, UpdatePackageInCalendar and UpdateCalendarEvent use the same
            // gate and return false there.
            if(_userSettings.UserRight == UserRight.ExpiredCoach)
            {
                _navigationRequest("PurchuaseCoachLicenseWindow", new object[] { Localizator.GetTranslationByKey("Sales_Screen_Calendar_Notes_Allowed_Only_For_Paid_Coach_Users") });
                return;
            }
            // Falls back to CurrentCalendarDay when a month change has cleared the selection; the
            // note is only a draft handed to the edit screen, and nothing is stored here.
            _navigationRequest("EditCalendarEvent", new object[] { new Note { Date = (SelectedCalendarDay ?? CurrentCalendarDay).Date, TeamId = this.SelectedTeam.Id } });
        }

        #endregion
        #region [ Public ]

        public bool AddPackage(Package package, DateTime date)
        {
            if (_userSettings.UserRight == UserRight.ExpiredCoach)
            {
                _navigationRequest("PurchuaseCoachLicenseWindow", new object[] { Localizator.GetTranslationByKey("Sales_Screen_Calendar_Moving_Packages_Allowed_Only_For_Paid_Coach_Users") });
                return false;
            }
            // Creates the calendar entry for the selected team; the grid cell for that date, and
            // the detail cell if its date matches, then get a rebuilt time-ordered list and fresh
            // statistics.
            var packageInCalendar = _packageInCalendarRepository.AddFromExistingPackage(package, date, SelectedTeam);
            foreach (var day in getCalendarDaysForDate(date.GetDate()))
            {
                day.Packages = new ObservableCollection<PackageInCalendar>(day.Packages.Union(packageInCalendar).OrderBy(x => x.Date));
                day.AttributesStatistics = _attributesStatisticsRepository.GetStatisticsForDay(day.Date, this.SelectedTeam);
            }
            return true;
        }

        public bool UpdatePackageInCalendar(PackageInCalendar package, DateTime dateTime)
        {
            if (_userSettings.UserRight == UserRight.ExpiredCoach)
            {
                _navigationRequest("PurchuaseCoachLicenseWindow", new object[] { Localizator.GetTranslationByKey("Sales_Screen_Calendar_Moving_Packages_Allowed_Only_For_Paid_Coach_Users") });
                return false;
            }
            // Time parts are stripped to match cell dates, and the old date is read before
            // package.Date is overwritten; First throws InvalidOperationException if either date
            // is not among the current 35 cells.
            var oldDate = new DateTime(package.Date.Year, package.Date.Month, package.Date.Day);
            var newDate = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
            var oldDay = CalendarDays.First(x => x.Date == oldDate);
            var newDay = CalendarDays.First(x => x.Date == newDate);
            package.Date = dateTime;
            _packageInCalendarRepository.Update(package);

            // Removes by Id from the old cell's existing list and rebuilds the new cell's list in
            // time order; when old and new dates are equal, the entry is removed and then added
            // back. Statistics are recomputed for the new day only.
            oldDay.Packages.Remove(oldDay.Packages.First(x => x.Id == package.Id));

            newDay.Packages = new ObservableCollection<PackageInCalendar>(newDay.Packages.Union(package).OrderBy(x => x.Date));
            newDay.AttributesStatistics = _attributesStatisticsRepository.GetStatisticsForDay(newDay.Date, this.SelectedTeam);

            // The detail cell holds its own lists, so the same remove and add are repeated on it.
            if (CurrentCalendarDay.Date == oldDate)
            {
                CurrentCalendarDay.Packages.Remove(CurrentCalendarDay.Packages.First(x => x.Id == package.Id));
            }
            if(CurrentCalendarDay.Date == newDate)
            {
                CurrentCalendarDay.Packages = new ObservableCollection<PackageInCalendar>(CurrentCalendarDay.Packages.Union(package).OrderBy(x => x.Date));
            }
            return true;
        }

        public bool UpdateCalendarEvent(Note calendarEvent, DateTime dateTime)
        {
            if (_userSettings.UserRight == UserRight.ExpiredCoach)
            {
                _navigationRequest("PurchuaseCoachLicenseWindow", new object[] { Localizator.GetTranslationByKey("Sales_Screen_Calendar_Notes_Allowed_Only_For_Paid_Coach_Users") });
                return false;
            }
            // Only the note and the repository are updated; the grid cells are not touched here,
            // and moving notes between cells is done in calendarEvents_Changed.
            calendarEvent.Date = dateTime;
            _calendarEventRepository.Update(calendarEvent);
            return true;
        }

        #endregion
        #region [ Event handlers ]

        /// <summary>
        /// Each argument may be null; the non-null ones are handled in the order added, updated,
        /// removed.
        /// </summary>
        private void packages_Changed(Package added, Package updated, Package removed)
        {
            if(added != null)
            {
                // Looks up the calendar entry by the package Id; null means the package has no
                // calendar entry, so nothing is shown.
                var package = _packageInCalendarRepository.GetById(added.Id);
                if (package != null)
                {
                    foreach (var day in getCalendarDaysForDate(package.Date.GetDate()))
                    {
                            day.Packages = new ObservableCollection<PackageInCalendar>(day.Packages.Union(package).OrderBy(x => x.Date));
                     }
                }
            }

            if (updated != null)
            {
                var package = _packageInCalendarRepository.GetById(updated.Id);
                if (package != null)
                {
                    // The entry's old date is not known, so every grid cell and the detail cell
                    // are searched by Id; it is re-added on its new date only when its
                    // OriginalteamId is the selected team.
                    foreach (var day in CalendarDays.Union(CurrentCalendarDay))
                    {
                        var pacakgeToRemove = day.Packages.FirstOrDefault(x => x.Id == updated.Id);
                        if (pacakgeToRemove != null)
                        {
                            day.Packages.Remove(pacakgeToRemove);
                        }
                    }

                    if (package.OriginalteamId == this.SelectedTeam.Id)
                    {
                        foreach (var day in getCalendarDaysForDate(package.Date.GetDate()))
                        {
                            day.Packages = new ObservableCollection<PackageInCalendar>(day.Packages.Union(package).OrderBy(x => x.Date));
                        }
                    }
                }
            }

            if(removed != null)
            {
                // Only the Id of a removed package is used, so all cells are searched.
                foreach (var day in CalendarDays.Union(CurrentCalendarDay))
                {
                    var package = day.Packages.FirstOrDefault(x => x.Id == removed.Id);
                    if (package != null)
                    {
                        day.Packages.Remove(package);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the package handler's pattern, but updated notes are re-added without a team
        /// check, and removed notes are searched only in cells of their own date, where First
        /// throws if such a cell lacks the note.
        /// </summary>
        private void calendarEvents_Changed(Note added, Note updated, Note removed)
        {
            if(added != null)
            {
                foreach (var day in getCalendarDaysForDate(added.Date.GetDate()))
                {
                    day.Notes = new ObservableCollection<Note>(day.Notes.Union(added).OrderBy(x => x.Date));
                }
            }
            if(updated != null)
            {
                foreach (var day in CalendarDays.Union(CurrentCalendarDay))
                {
                    var calendarEventToRemove = day.Notes.FirstOrDefault(x => x.Id == updated.Id);
                    if (calendarEventToRemove != null)
                    {
                        day.Notes.Remove(calendarEventToRemove);
                    }
                }
                foreach (var day in getCalendarDaysForDate(updated.Date.GetDate()))
                {
                    day.Notes = new ObservableCollection<Note>(day.Notes.Union(updated).OrderBy(x => x.Date));
                }
            }
            if(removed != null)
            {
                foreach (var day in getCalendarDaysForDate(removed.Date.GetDate()))
                {
                    day.Notes.Remove(day.Notes.First(x => x.Id == removed.Id));
                }
            }
         }

        #endregion
        #region [ Helpers ]

        private void setMonth(DateTime date)
        {
            // Fills the cells in three runs, then loads data. Example: a 31-day month starting
            // Wednesday (3) after a 30-day month gives daysFromPrevioseMont = the 28th; cells 0–1
            // get the 29th and 30th, cells 2–32 get days 1–31, cells 33–34 get days 1–2 of the
            // next month.
            var previosMonth = date.AddMonths(-1);
            var nextMonth = date.AddMonths(1);
            var startDayOfWeek = dayOfTheWeekToInt(new DateTime(_currentMonth.Year, _currentMonth.Month, 1).DayOfWeek);
            var numberOfDaysInMonth = DateTime.DaysInMonth(_currentMonth.Year, _currentMonth.Month);

            // The day before the first grid cell; for a Monday start (1) it is the previous
            // month's last day, and the leading loop does not run.
            var daysFromPrevioseMont = new DateTime(previosMonth.Year, previosMonth.Month, DateTime.DaysInMonth(previosMonth.Year, previosMonth.Month) - startDayOfWeek + 1);
            for (int i = 1; i < startDayOfWeek; i++)
            {
                var calendarDayDate = daysFromPrevioseMont.AddDays(i);
                CalendarDays[i - 1].SetData(calendarDayDate, date, this.SelectedTeam);
            }
            // Capped at 35 cells: a 31-day month starting Saturday fills cells 5–34 with days
            // 1–30, the 31st gets no cell, and the trailing loop then runs zero times.
            for (int i = startDayOfWeek; i <= Math.Min(35, numberOfDaysInMonth + startDayOfWeek - 1); i++)
            {
                var calendarDayDate = new DateTime(_currentMonth.Year, _currentMonth.Month, i - startDayOfWeek + 1);
                CalendarDays[i - 1].SetData(calendarDayDate, date, this.SelectedTeam);
            }
            // Trailing cells start right after the cell of the month's last day, numbering the
            // next month from 1.
            for (int i = 1; i <= 35 - numberOfDaysInMonth - (startDayOfWeek - 1); i++)
            {
                var calendarDayDate = new DateTime(nextMonth.Year, nextMonth.Month, i);
                CalendarDays[numberOfDaysInMonth + (startDayOfWeek - 1) + i - 1].SetData(calendarDayDate, date, this.SelectedTeam);
            }
            if (this.SelectedTeam != null)
            {

                // One query per repository covers the whole grid, from the day before the first
                // cell to the day after the last one, and is split per cell by date in memory
                // below.
                var packages = _packageInCalendarRepository.GetBetwen(daysFromPrevioseMont, daysFromPrevioseMont.AddDays(35 + 1), this.SelectedTeam);
                var events = _calendarEventRepository.GetBetwen(daysFromPrevioseMont, daysFromPrevioseMont.AddDays(35 + 1), this.SelectedTeam);

                var attributeStatisticsCollection = _attributesStatisticsRepository.GetStatisticsBetwenDates(daysFromPrevioseMont, daysFromPrevioseMont.AddDays(35 + 1), this.SelectedTeam).ToList();
                foreach (var calendarDayVm in CalendarDays)
                {
                    calendarDayVm.Packages = new ObservableCollection<PackageInCalendar>(getPackagesOnDate(packages, calendarDayVm.Date).OrderBy(x => x.Date));
                    calendarDayVm.Notes = new ObservableCollection<Note>(getEventsOnDate(events, calendarDayVm.Date).OrderBy(x => x.Date));
                    // Statistics are matched by exact Date equality; a cell without a match gets
                    // null.
                    calendarDayVm.AttributesStatistics = attributeStatisticsCollection.FirstOrDefault(x => x.Date == calendarDayVm.Date);
                    if(ShowStatistics)
                    {
                        calendarDayVm.ShowStatistics = true;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps items in the half-open range from midnight to the next midnight, so an entry at
        /// 23:59 belongs to its day and one at the next midnight does not.
        /// </summary>
        private List<PackageInCalendar> getPackagesOnDate(List<PackageInCalendar> packages, DateTime date)
        {
            var beginDate = new DateTime(date.Year, date.Month, date.Day);
            var endDate = beginDate.AddDays(1);
            return packages.Where(x => x.Date >= beginDate && x.Date < endDate).ToList();
        }
        private List<Note> getEventsOnDate(List<Note> events, DateTime date)
        {
            var beginDate = new DateTime(date.Year, date.Month, date.Day);
            var endDate = beginDate.AddDays(1);
            return events.Where(x => x.Date >= beginDate && x.Date < endDate).ToList();
        }

        private bool willDayFitInMonth(DateTime month, DateTime day)
        {
            // Throws when the day is not in the given month; otherwise checks that the day's cell
            // number is at most 35. Example: a month starting Sunday (7) fits day 29 (7 + 29 - 1 =
            // 35) but not day 30.
            if (month.Year != day.Year || month.Month != day.Month)
            {
                throw new Exception();
            }
            if (dayOfTheWeekToInt(new DateTime(month.Year, month.Month, 1).DayOfWeek) + day.Day - 1 <= 35)
            {
                return true;
            }
            return false;
        }

        private int dayOfTheWeekToInt(DayOfWeek dayofWeek)
        {
            // Monday-first numbering from 1 to 7; the default branch is never taken for the seven
            // named days.
            switch (dayofWeek)
            {
                case DayOfWeek.Monday:
                    return 1;
                case DayOfWeek.Tuesday:
                    return 2;
                case DayOfWeek.Wednesday:
                    return 3;
                case DayOfWeek.Thursday:
                    return 4;
                case DayOfWeek.Friday:
                    return 5;
                case DayOfWeek.Saturday:
                    return 6;
                case DayOfWeek.Sunday:
                    return 7;
                default:
                    return 1;
            }
        }

        private IEnumerable<CalendarDayViewModel> getCalendarDaysForDate(DateTime date)
        {
            // Dates are compared exactly, so the time part must match the cells' dates; at most
            // one grid cell can match, since the grid holds 35 distinct consecutive days. The
            // detail cell is added when its date matches. The result is a lazy query, evaluated
            // when enumerated.
            var days = CalendarDays.Where(x => x.Date == date);
            if(CurrentCalendarDay.Date == date)
            {
                days = days.Union(CurrentCalendarDay);
            }
            return days;
        }
        #endregion
    }
}

/*
 * View model for editing the list of levels. NavigateTo loads all levels, replaces each name with
 * its translation and shows them. The add and remove commands change only the in-memory Levels
 * collection. Save compares that collection with a fresh repository read, writes the additions,
 * renames and removals, and then requests navigation to "AnyView". NavigateTo must run before any
 * command, since it sets Levels, _deletedLevels and the navigation callback.
 */
using GALLANIX.Localization;
using GALLANIX.MVVM;
using Zenject;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace TELTALIA
{
    public class EditLevelsViewModel : BaseViewModel
    {
        #region Fields
        LevelRepository _levelRepository;
        ObservableCollection<Level> _levels;
        List<Level> _deletedLevels;

        System.Windows.Input.ICommand _addLevelCommand;
        System.Windows.Input.ICommand _removeLevelCommand;
        System.Windows.Input.ICommand _saveCommand;
        System.Action<string, object[]> _navigationRequest;
        #endregion

        #region Properties
        public ObservableCollection<Level> Levels
        {
            get { return _levels; }
            set
            {
                _levels = value;
                NotifyPropertyChanged("Levels");
            }
        }

        public Localizator Localizator { get; private set; }

        public System.Windows.Input.ICommand AddLevelCommand
        {
            get { return _addLevelCommand; }
        }

        public System.Windows.Input.ICommand RemoveLevelCommand
        {
            get { return _removeLevelCommand; }
        }
        public System.Windows.Input.ICommand SaveCommand
        {
            get { return _saveCommand; }
        }
        #endregion

        #region Constructors
        public EditLevelsViewModel(LevelRepository levelRepository, Localizator localizator)
        {
            _levelRepository = levelRepository;
            Localizator = localizator;

            _addLevelCommand = new BaseCommand(execute_AddLevel);
            _removeLevelCommand = new RelayCommand(execute_RemoveLevel, canExecute_RemoveLevel);
            _saveCommand = new BaseCommand(execute_Save);
        }
        #endregion

        #region INavigationAware implementation
        public void NavigateFrom(System.Action navigationEnded)
        {
            // The callback is invoked directly, so it must not be null.
            navigationEnded();
        }

        public void RequestNavigateFrom(System.Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateTo(System.Action<string, object[]> navigationRequest, params object[] parameters)
        {
            _navigationRequest = navigationRequest;

            List<Level> levels = new List<Level>(_levelRepository.GetAll());
            for(int i = 0; i < levels.Count(); i ++)
            {
                // This overwrites Name on the loaded objects themselves, so the Levels collection
                // holds translated names rather than the stored keys.
                levels[i].Name = Localizator.GetTranslation(levels[i].Name);
            }

            Levels = new ObservableCollection<Level>(levels);
            _deletedLevels = new List<Level>();
        }
        #endregion

        #region Methods
        void execute_AddLevel(object o)
        {
            // Save treats a level whose Id equals Guid.Empty as new; this one keeps whatever Id
            // Level gives by default.
            Levels.Add(new Level
            {
                CanBeRemoved = true,
                CanBeRenamed = true
            });
        }

        void execute_RemoveLevel(object o)
        {
            Level level = o as Level;
            // A level not in the collection gives index -1, and RemoveAt(-1) throws
            // ArgumentOutOfRangeException.
            var index = Levels.IndexOf(level);
            Levels.RemoveAt(index);

            // Only levels that already have an Id are recorded; a level added and then removed in
            // the same session leaves no trace.
            if(level.Id != System.Guid.Empty)
                _deletedLevels.Add(level);
        }
        bool canExecute_RemoveLevel(object o)
        {
            // A null argument or one that isn't a Level throws NullReferenceException here rather
            // than returning false.
            if ((o as Level).CanBeRemoved)
                return true;
            return false;
        }

        void execute_Save(object o)
        {
            var originalLevels = _levelRepository.GetAll();
            List<Level> added = Levels.Where(x => x.Id == System.Guid.Empty).ToList();
            // Both names are translated before they are compared, because the names in Levels were
            // already translated in NavigateTo. A level counts as edited only when its Id matches
            // a stored level and the two translations differ.
            List<Level> edited = Levels.Where(x => originalLevels.Any(y => y.Id == x.Id && Localizator.GetTranslation(y.Name) != Localizator.GetTranslation(x.Name))).ToList();
            // Removals are found as stored levels whose Id no longer appears in Levels.
            List<Level> removed = originalLevels.Where(x => !Levels.Any(y => y.Id == x.Id)).ToList();

            // The writes run in this order: additions, then updates, then removals, each as a
            // separate repository call.
            foreach (Level lvl in added)
            {
                _levelRepository.Add(lvl);
            }

            foreach (Level lvl in edited)
            {
                _levelRepository.Update(lvl);
            }

            foreach (Level lvl in removed)
            {
                _levelRepository.Remove(lvl);
            }

            // Navigation happens only after every repository call has returned; if any call
            // throws, the view stays open.
            _navigationRequest("AnyView", null);
        }
        #endregion     
    }
}

/*
 * Edits a note through working copies of its title, description and colour, so the note itself
 * changes only when saved. NavigateTo takes the note from its first parameter and fills the
 * copies; Save writes them back onto the note and then adds it when its Id is Guid.Empty or
 * updates it otherwise. Delete is enabled only for a note that has an id and removes it. Both
 * commands then navigate away and hand the note back as the navigation parameter.
 */
using System;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;

namespace TELTALIA.ViewModels.Coach
{
    /// <summary>
    /// Writes a new note of a calendar day or changes or deletes an existing one; the note keeps its texts until saved.
    /// </summary>
    public class EditNoteViewModel : BaseViewModel, INavigationAware
    {
        private readonly INoteRepository _noteRepository;
        private Action<string, object[]> _requestNavigation;
        private Note _note;
        private string _title;
        private string _description;
        private NoteColor _color;

        public Note Note
        {
            get { return _note; }
            private set { _note = value; NotifyPropertyChanged(nameof(Note)); }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; NotifyPropertyChanged(nameof(Title)); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; NotifyPropertyChanged(nameof(Description)); }
        }

        public NoteColor Color
        {
            get { return _color; }
            set { _color = value; NotifyPropertyChanged(nameof(Color)); }
        }

        public Localizator Localizator { get; private set; }

        public BaseCommand SaveCommand { get; private set; }
        public RelayCommand DeleteCommand { get; private set; }

        public EditNoteViewModel(INoteRepository noteRepository, Localizator localizator)
        {
            _noteRepository = noteRepository;
            Localizator = localizator;
            SaveCommand = new BaseCommand(execute_Save);
            // A note whose Id is still Guid.Empty has not been added, so there is nothing to
            // remove and the command stays disabled.
            DeleteCommand = new RelayCommand(execute_Delete, o => Note != null && Note.Id != Guid.Empty, this);
        }

        public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
        {
            _requestNavigation = requestNavigation;
            // The first parameter must be a Note, since the next lines read its values.
            Note = parameters[0] as Note;
            // Copies of the note's values; editing them leaves the note untouched until
            // execute_Save.
            Title = Note.Title;
            Description = Note.Description;
            Color = Note.Color;
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            navigationEnded();
        }

        private void execute_Save(object o)
        {
            // The edited values go onto the note before the repository call, so Add or Update
            // stores the new texts and colour.
            Note.Title = Title;
            Note.Description = Description;
            Note.Color = Color;
            // Guid.Empty marks a note that was never stored, so it is added; any other id is
            // updated.
            if (Note.Id == Guid.Empty)
            {
                _noteRepository.Add(Note);
            }
            else
            {
                _noteRepository.Update(Note);
            }
            _requestNavigation("AnyView", new object[] { Note });
        }

        private void execute_Delete(object o)
        {
            _noteRepository.Remove(Note);
            // The removed note is still handed back so the view navigated to can drop it.
            _requestNavigation("AnyView", new object[] { Note });
        }
    }
}

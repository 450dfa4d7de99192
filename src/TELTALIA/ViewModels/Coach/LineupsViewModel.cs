using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;

namespace TELTALIA.ViewModels.Coach
{
    /// <summary>
    /// The lines of a team: one line is edited at a time (the view drops the team's players into its positions),
    /// closing the edit saves it; the lineup is printed as PDF.
    /// </summary>
    public class LineupsViewModel : BaseViewModel, INavigationAware
    {
        private readonly ITeamRepository _teamRepository;
        private readonly ILineRepository _lineRepository;
        private readonly IPdfService _pdfService;
        private readonly IPdfPresenter _pdfPresenter;
        private readonly IHCVApplication _application;
        private Team _team;
        private ObservableCollection<Line> _lines;
        private ObservableCollection<Player> _players;
        private Line _editedLine;

        public Team Team
        {
            get { return _team; }
            private set { _team = value; NotifyPropertyChanged(nameof(Team)); }
        }

        public ObservableCollection<Line> Lines
        {
            get { return _lines; }
            private set { _lines = value; NotifyPropertyChanged(nameof(Lines)); }
        }

        public ObservableCollection<Player> Players
        {
            get { return _players; }
            private set { _players = value; NotifyPropertyChanged(nameof(Players)); }
        }

        public Line EditedLine
        {
            get { return _editedLine; }
            set { _editedLine = value; NotifyPropertyChanged(nameof(EditedLine)); }
        }

        public Localizator Localizator { get; private set; }

        public ICommand EditLineCommand { get; private set; }
        public ICommand CloseEditedLineCommand { get; private set; }
        public ICommand CreatePdfCommand { get; private set; }

        public LineupsViewModel(ITeamRepository teamRepository, ILineRepository lineRepository, IPdfService pdfService, IPdfPresenter pdfPresenter,
            IHCVApplication application, Localizator localizator)
        {
            _teamRepository = teamRepository;
            _lineRepository = lineRepository;
            _pdfService = pdfService;
            _pdfPresenter = pdfPresenter;
            _application = application;
            Localizator = localizator;

            // Saves the line being edited before switching, so changing lines never drops the
            // first line's edits. A parameter that is not a Line leaves nothing in edit.
            EditLineCommand = new BaseCommand(o => { execute_CloseEditedLine(null); EditedLine = o as Line; });
            CloseEditedLineCommand = new BaseCommand(execute_CloseEditedLine);
            CreatePdfCommand = new BaseCommand(execute_CreatePdf);
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            // parameters[0] must be the team. With no parameters this throws, and with a non-Team
            // value Team becomes null.
            Team = parameters[0] as Team;
            Lines = new ObservableCollection<Line>(_teamRepository.GetAllLinesInTeam(Team));
            Players = new ObservableCollection<Player>(_teamRepository.GetAllPlayersInTeam(Team));
            // Dropped without saving; leaving the page saved any open edit in NavigateFrom.
            EditedLine = null;
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
            // Leaving is never refused.
            navigateFrom();
        }

        public void NavigateFrom(Action navigationEnded)
        {
            execute_CloseEditedLine(null);
            navigationEnded();
        }

        private void execute_CloseEditedLine(object o)
        {
            if (EditedLine != null)
            {
                _lineRepository.Update(EditedLine);
                // Cleared only after Update returns; if Update throws, the line stays in edit.
                EditedLine = null;
            }
        }

        private void execute_CreatePdf(object o)
        {
            // Saves first so the PDF shows the current edit.
            execute_CloseEditedLine(null);
            var filePath = _application.GetTemporaryFilePath("pdf");
            // Overwrites the navigated Team's lineup and players with lists copied from the
            // screen's collections, in their shown order.
            Team.Lineup = Lines.ToList();
            Team.Players = Players.ToList();
            _pdfService.LineupToPdf(filePath, Team);
            _pdfPresenter.Show(filePath, "lineup");
        }
    }
}

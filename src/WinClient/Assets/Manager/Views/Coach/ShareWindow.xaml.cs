/*
 * Code-behind for a multi-step share wizard. On initialization it looks up its panels, buttons and
 * three step dots by name, then shows or hides them by hand as a private State value moves from
 * type selection, to a team, player or email selection, to message input, to waiting for a
 * response, and finally to a result or error screen. The Next and Back handlers drive the early
 * steps. Handlers on the view model's PropertyChanged event and on its Teams and Players
 * collections re-check whether Next may be enabled and react to the send result. NavigateTo resets
 * every panel to the first step, and OnUnloaded detaches the handlers and drops the element
 * references.
 */
using GALLANIX;
using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using TELTALIA.Models;
using TELTALIA.ViewModels.Coach;
using Noesis;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using UnityEngine;
using Type = System.Type;

namespace TELTALIA.Views.Coach
{
    public class ShareWindow : NoesisUserControl, INavigationAware
    {
        private FrameworkElement _typeSelection;
        private FrameworkElement _teamSelection;
        private FrameworkElement _playerSelection;
        private FrameworkElement _emailInput;
        private FrameworkElement _messageInput;
        private FrameworkElement _waitingResponseDialog;
        private FrameworkElement _errorMessageText;
        private FrameworkElement _messageResults;
        private Button _closeButton;
        private Button _cancelButton;
        private Button _nextButton;
        private Button _sendButton;
        private Button _okButton;
        private Button _backButton;
        private RadioButton _teamButton;
        private RadioButton _playerButton;
        private RadioButton _otherButton;
        private Ellipse _stepIndicator1;
        private Ellipse _stepIndicator2;
        private Ellipse _stepIndicator3;
        private FrameworkElement _stepIndicator;
        private FrameworkElement _sentToContainer;
        private FrameworkElement _failedContainer;
        private Brush _currentStepIndicatorBrush;
        private Brush _otherStepIndicatorBrush;
        private Path _packageIconPath;
        private Path _sceneIconPath;
        private FrameworkElement _packageIconContainer;
        private TextBox _emailTextBox;
        /// <summary>
        /// Remembers which of the three selection steps led to message input, so that Back from
        /// message input can return to it. By then _currentState has already been overwritten with
        /// MessageInput.
        /// </summary>
        private State _selectionState;
        /// <summary>
        /// The step currently shown. Every handler checks it before changing visibility, so it must
        /// stay consistent with which panel is actually visible.
        /// </summary>
        private State _currentState;
        private ShareViewModel _viewModel;
        /// <summary>
        /// Set only in NavigateTo, so the OK, Cancel and Close buttons depend on NavigateTo having
        /// run first.
        /// </summary>
        private Action<string, object[]> _navigateAway;

        public ShareWindow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Noesis.GUI.LoadComponent(this, "Assets/Manager/Views/Coach/ShareWindow.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            // The view model is resolved from the service container and set as DataContext before
            // any lookups, so the XAML bindings and the handlers below share this one instance.
            _viewModel = ServiceLocator.Instance.Container.Instantiate<ShareViewModel>();
            DataContext = _viewModel;

            _currentStepIndicatorBrush = FindResource("TELTALIABlue") as Brush;
            _otherStepIndicatorBrush = FindResource("OtherStepIndicatorBrush") as Brush;
            // Each lookup uses "as", so a name missing from the XAML yields null here rather than
            // throwing. Any later member access on that element then fails.
            _typeSelection = FindName("TypeSelection") as FrameworkElement;
            _teamSelection = FindName("TeamSelection") as FrameworkElement;
            _playerSelection = FindName("PlayerSelection") as FrameworkElement;
            _emailInput = FindName("EmailInput") as FrameworkElement;
            _waitingResponseDialog = FindName("WaitingResponseDialog") as FrameworkElement;
            _errorMessageText = FindName("ErrorMessageText") as FrameworkElement;
            _messageInput = FindName("MessageInput") as FrameworkElement;
            _messageResults = FindName("MessageResults") as FrameworkElement;
            _cancelButton = FindName("CancelButton") as Button;
            _nextButton = FindName("NextButton") as Button;
            _sendButton = FindName("SendButton") as Button;
            _okButton = FindName("OkButton") as Button;
            _backButton = FindName("BackButton") as Button;
            _closeButton = FindName("CloseButton") as Button;
            _teamButton = FindName("TeamButton") as RadioButton;
            _playerButton = FindName("PlayerButton") as RadioButton;
            _otherButton = FindName("OtherButton") as RadioButton;
            _stepIndicator1 = FindName("StepIndicator1") as Ellipse;
            _stepIndicator2 = FindName("StepIndicator2") as Ellipse;
            _stepIndicator3 = FindName("StepIndicator3") as Ellipse;
            _stepIndicator = FindName("StepIndicator") as FrameworkElement;
            _sentToContainer = FindName("SentToContainer") as FrameworkElement;
            _failedContainer = FindName("FailedContainer") as FrameworkElement;
            _packageIconPath = FindName("PackageIconPath") as Path;
            _sceneIconPath = FindName("SceneIconPath") as Path;
            _packageIconContainer = FindName("PackageIconContainer") as FrameworkElement;
            _emailTextBox = FindName("EmailTextBox") as TextBox;

            // Both states start at the first step; _selectionState only matters once a selection
            // step has been passed.
            _selectionState = State.TypeSelection;
            _currentState = State.TypeSelection;

            _nextButton.Click += nextButton_Click;
            _backButton.Click += backButton_Click;
            _sendButton.Click += sendButton_Click;
            _okButton.Click += okButton_Click;
            _cancelButton.Click += cancelButton_Click;
            _emailTextBox.KeyDown += emailTextBox_KeyDown;
            _emailTextBox.TextChanged += emailTextBox_TextChanged;

            //ON OPEN STEPINDICATOR 1 BECOMES BLUE
            _stepIndicator1.Stroke = _currentStepIndicatorBrush;
            _stepIndicator1.Fill = _currentStepIndicatorBrush;

            //Out property changed
            _viewModel.Teams.CollectionChanged += teams_PropertyChanged;
            _viewModel.Players.CollectionChanged += players_PropertyChanged;

            // Four handlers share the view model's PropertyChanged event. Three filter on the
            // property name they care about, while propertyValidation re-checks on any change.
            _viewModel.PropertyChanged += propertyValidation;
            _viewModel.PropertyChanged += waitingResponse_PropertyChanged;
            _viewModel.PropertyChanged += errorMessage_PropertyChanged;
            _viewModel.PropertyChanged += attachment_PropertyChanged;

            _closeButton.Click += closeButton_Click;
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs args)
        {
            DataContext = _viewModel;
            _nextButton.Click -= nextButton_Click;
            _backButton.Click -= backButton_Click;
            _sendButton.Click -= sendButton_Click;
            _okButton.Click -= okButton_Click;
            _cancelButton.Click -= cancelButton_Click;
            _emailTextBox.KeyDown -= emailTextBox_KeyDown;
            _emailTextBox.TextChanged -= emailTextBox_TextChanged;

            _viewModel.Teams.CollectionChanged -= teams_PropertyChanged;
            _viewModel.Players.CollectionChanged -= players_PropertyChanged;

            _viewModel.PropertyChanged -= propertyValidation;
            _viewModel.PropertyChanged -= waitingResponse_PropertyChanged;
            _viewModel.PropertyChanged -= errorMessage_PropertyChanged;
            _viewModel.PropertyChanged -= attachment_PropertyChanged;

            _closeButton.Click -= closeButton_Click;

            _currentStepIndicatorBrush = null;
            _otherStepIndicatorBrush = null;
            _typeSelection = null;
            _teamSelection = null;
            _playerSelection = null;
            _emailInput = null;
            _waitingResponseDialog = null;
            _errorMessageText = null;
            _messageInput = null;
            _messageResults = null;
            _cancelButton = null;
            _nextButton = null;
            _sendButton = null;
            _okButton = null;
            _backButton = null;
            _closeButton = null;
            _teamButton = null;
            _playerButton = null;
            _otherButton = null;
            _stepIndicator1 = null;
            _stepIndicator2 = null;
            _stepIndicator3 = null;
            _stepIndicator = null;
            _sentToContainer = null;
            _failedContainer = null;
            _packageIconPath = null;
            _sceneIconPath = null;
            _packageIconContainer = null;
            _emailTextBox = null;
        }

        public void NavigateTo(Action<string, object[]> navigateAway, params object[] parameters)
        {
            _navigateAway = navigateAway;

            // Only _currentState is reset. _selectionState keeps its old value, but it is
            // overwritten before it is read, because Back from message input is only reachable
            // after Next has set it.
            _currentState = State.TypeSelection;

            //Reset view
            _typeSelection.Visibility = Visibility.Visible;
            _teamSelection.Visibility = Visibility.Hidden;
            _playerSelection.Visibility = Visibility.Hidden;
            _emailInput.Visibility = Visibility.Hidden;
            _messageInput.Visibility = Visibility.Hidden;
            _waitingResponseDialog.Visibility = Visibility.Hidden;
            _errorMessageText.Visibility = Visibility.Hidden;
            _messageResults.Visibility = Visibility.Hidden;
            _cancelButton.Visibility = Visibility.Visible;
            _backButton.Visibility = Visibility.Hidden;
            _nextButton.Visibility = Visibility.Visible;
            _nextButton.IsEnabled = true;
            _sendButton.Visibility = Visibility.Hidden;
            _okButton.Visibility = Visibility.Hidden;
            
            // Step dot 1 is filled with the current brush and dots 2 and 3 become unfilled
            // outlines in the other brush, matching the first step.
            _stepIndicator1.Stroke = _currentStepIndicatorBrush;
            _stepIndicator1.Fill = _currentStepIndicatorBrush;
            _stepIndicator2.Stroke = _otherStepIndicatorBrush;
            _stepIndicator2.Fill = null;
            _stepIndicator3.Stroke = _otherStepIndicatorBrush;
            _stepIndicator3.Fill = null;
            _stepIndicator.Visibility = Visibility.Visible;

            // The view model receives null instead of a navigation callback; the parameters are
            // passed on unchanged.
            _viewModel.NavigateTo(null, parameters);
        }

        public void RequestNavigateFrom(Action navigateFrom)
        {
        }

        public void NavigateFrom(Action navigationEnded)
        {
            // Leaving needs no animation, so the caller is told at once that navigation has ended.
            navigationEnded.Invoke();
        }

        /// <summary>
        /// Back and Next button methods
        /// </summary>
        private void nextButton_Click(object sender, RoutedEventArgs args)
        {
            // From the first step, whichever radio button is checked picks the next panel, sets
            // _currentState and tells the view model which kind of recipient applies. The steps
            // before the radio checks run regardless of which one is checked.
            if (_currentState == State.TypeSelection)
            {
                _cancelButton.Visibility = Visibility.Hidden;
                _backButton.Visibility = Visibility.Visible;
                _typeSelection.Visibility = Visibility.Hidden;
                // Dot 1 loses its fill and dot 2 gets the current outline; dot 2 is not filled
                // here.
                _stepIndicator1.Stroke = _otherStepIndicatorBrush;
                _stepIndicator1.Fill = null;
                _stepIndicator2.Stroke = _currentStepIndicatorBrush;
                // Next starts enabled or disabled according to IsSelectionValid as it stands
                // before CurrentSelection is set below. Later changes reach the button through
                // testSelectionValidation.
                _nextButton.IsEnabled = _viewModel.IsSelectionValid;

                if (_teamButton.IsChecked == true)
                {
                    _teamSelection.Visibility = Visibility.Visible;
                    _currentState = State.TeamSelection;
                    _viewModel.CurrentSelection = ShareViewModel.TypeSelection.Team;
                }

                if (_playerButton.IsChecked == true)
                {
                    _playerSelection.Visibility = Visibility.Visible;
                    _currentState = State.PlayerSelection;
                    _viewModel.CurrentSelection = ShareViewModel.TypeSelection.Player;
                }

                if (_otherButton.IsChecked == true)
                {
                    _emailInput.Visibility = Visibility.Visible;
                    _currentState = State.EmailInput;
                    _viewModel.CurrentSelection = ShareViewModel.TypeSelection.Other;

                    // The email text box is found by type inside its panel. It is focused only
                    // when the app is not running as the macOS or iOS player.
                    var emailParent = _emailInput.GetDescendantByType(typeof(TextBox)) as TextBox;

                    if (emailParent != null)
                    {
                        if (Application.platform != RuntimePlatform.OSXPlayer &&
                            Application.platform != RuntimePlatform.IPhonePlayer)
                        {
                            emailParent.Focus();
                        }
                    }

                    return;
                }
            }

            else if (_currentState == State.TeamSelection ||
                     _currentState == State.PlayerSelection ||
                     _currentState == State.EmailInput)
            {
                // The selection step being left is recorded in _selectionState so that Back from
                // message input knows which panel to restore.
                if (_currentState == State.TeamSelection)
                {
                    _selectionState = State.TeamSelection;
                    _teamSelection.Visibility = Visibility.Hidden;
                }

                if (_currentState == State.PlayerSelection)
                {
                    _selectionState = State.PlayerSelection;
                    _playerSelection.Visibility = Visibility.Hidden;
                }

                if (_currentState == State.EmailInput)
                {
                    _selectionState = State.EmailInput;
                    _emailInput.Visibility = Visibility.Hidden;
                }

                _currentState = State.MessageInput;

                _messageInput.Visibility = Visibility.Visible;

                // The same platform rule as for the email box applies when focusing the message
                // text box.
                var messageParent = _messageInput.GetDescendantByType(typeof(TextBox)) as TextBox;

                if (messageParent != null)
                {
                    if (Application.platform != RuntimePlatform.OSXPlayer &&
                        Application.platform != RuntimePlatform.IPhonePlayer)
                    {
                        messageParent.Focus();
                    }
                }

                // On the message step Send replaces Next, and dot 3 becomes the current step.
                _nextButton.Visibility = Visibility.Hidden;
                _sendButton.Visibility = Visibility.Visible;
                _stepIndicator2.Stroke = _otherStepIndicatorBrush;
                _stepIndicator2.Fill = null;
                _stepIndicator3.Stroke = _currentStepIndicatorBrush;
            }
        }

        private void backButton_Click(object sender, RoutedEventArgs args)
        {
            if (_currentState == State.TeamSelection ||
                _currentState == State.PlayerSelection ||
                _currentState == State.EmailInput)
            {
                _currentState = State.TypeSelection;

                // Going back to the type choice always re-enables Next, because
                // testSelectionValidation leaves the button alone on that step.
                if (!_nextButton.IsEnabled)
                {
                    _nextButton.IsEnabled = true;
                }

                _teamSelection.Visibility = Visibility.Hidden;
                _playerSelection.Visibility = Visibility.Hidden;
                _emailInput.Visibility = Visibility.Hidden;
                _backButton.Visibility = Visibility.Hidden;
                _typeSelection.Visibility = Visibility.Visible;
                _cancelButton.Visibility = Visibility.Visible;
                // Only the outlines of dots 1 and 2 are swapped here; their fills are left as they
                // are.
                _stepIndicator2.Stroke = _otherStepIndicatorBrush;
                _stepIndicator1.Stroke = _currentStepIndicatorBrush;

                return;
            }

            // Back from message input restores whichever selection panel _selectionState recorded
            // and swaps Send back to Next. Next keeps the enabled state it had when that panel was
            // left.
            if (_currentState == State.MessageInput)
            {
                _messageInput.Visibility = Visibility.Hidden;

                if (_selectionState == State.EmailInput)
                {
                    _emailInput.Visibility = Visibility.Visible;
                    _currentState = State.EmailInput;
                }

                if (_selectionState == State.TeamSelection)
                {
                    _teamSelection.Visibility = Visibility.Visible;
                    _currentState = State.TeamSelection;
                }

                if (_selectionState == State.PlayerSelection)
                {
                    _playerSelection.Visibility = Visibility.Visible;
                    _currentState = State.PlayerSelection;
                }

                _sendButton.Visibility = Visibility.Hidden;
                _nextButton.Visibility = Visibility.Visible;
                _stepIndicator3.Stroke = _otherStepIndicatorBrush;
                _stepIndicator2.Stroke = _currentStepIndicatorBrush;
            }
        }

        /// <summary>
        ///  Window buttons
        /// </summary>
        private void sendButton_Click(object sender, RoutedEventArgs args)
        {
            // This handler performs no send itself. It hides the message step and moves into
            // WaitingResponse, which is the state waitingResponse_PropertyChanged requires before
            // it shows a result.
            _currentState = State.WaitingResponse;
            _sendButton.Visibility = Visibility.Hidden;
            _backButton.Visibility = Visibility.Hidden;
            _stepIndicator.Visibility = Visibility.Hidden;
            _messageInput.Visibility = Visibility.Hidden;
        }
        
        private void okButton_Click(object sender, RoutedEventArgs args)
        {
            // All three exit buttons call the navigation callback with the same target name and an
            // empty parameter array.
            _navigateAway("AnyView", new object[0]);
        }

        private void cancelButton_Click(object sender, RoutedEventArgs args)
        {
            _navigateAway("AnyView", new object[0]);
        }

        private void closeButton_Click(object sender, RoutedEventArgs args)
        {
            _navigateAway("AnyView", new object[0]);
        }

        /// <summary>
        ///  Email value assert
        /// </summary>
        private void emailTextBox_KeyDown(object sender, KeyEventArgs args)
        {
            // Both text handlers push the current text into the view model, so Email follows each
            // edit and the resulting validity can update Next.
            _viewModel.Email = _emailTextBox.Text;
        }

        private void emailTextBox_TextChanged(object sender, RoutedEventArgs args)
        {
            _viewModel.Email = _emailTextBox.Text;
        }

        /// <summary>
        ///  Property changed for elements lists
        /// </summary>
        private void teams_PropertyChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // On any collection change, every item is first unsubscribed and then subscribed
            // again, so items that were already present are not hooked twice.
            foreach (var teamItem in _viewModel.Teams)
            {
                teamItem.PropertyChanged -= propertyValidation;
                teamItem.PropertyChanged += propertyValidation;
            }
        }

        private void players_PropertyChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var playerItem in _viewModel.Players)
            {
                playerItem.PropertyChanged -= propertyValidation;
                playerItem.PropertyChanged += propertyValidation;
            }
        }

        /// <summary>
        ///  Comes from VM - Sets the attachment preview
        /// </summary>
        private void attachment_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Every property other than Attachment is ignored here.
            if (!args.PropertyName.Equals(nameof(ShareViewModel.Attachment))) return;

            // With no attachment, the package icon container is collapsed and the scene icon is
            // cleared.
            if (_viewModel.Attachment == null)
            {
                _packageIconContainer.Visibility = Visibility.Collapsed;
                _sceneIconPath.Data = null;
                return;
            }

            // A package fills and shows its own icon container and clears the scene icon. A scene
            // hides that container and picks its icon by scene type.
            if (_viewModel.Attachment is Package)
            {
                _packageIconPath.Data = FindResource("PackageIcon") as Geometry;
                _packageIconContainer.Visibility = Visibility.Visible;
                _sceneIconPath.Data = null;
                return;
            }
            
            if (_viewModel.Attachment is Scene)
            {
                Scene scene = _viewModel.Attachment as Scene;
                _packageIconContainer.Visibility = Visibility.Collapsed;

                // Scene types other than these three leave the scene icon as it was.
                switch (scene.Type)
                {
                    case SceneType.Animation:
                        _sceneIconPath.Data = FindResource("AnimationsIcon") as Geometry;
                        break;
                    case SceneType.Picture:
                        _sceneIconPath.Data = FindResource("PicturesIcon") as Geometry;
                        break;
                    case SceneType.Video:
                        _sceneIconPath.Data = FindResource("VideosIcon") as Geometry;
                        break;
                }
            }
        }

        /// <summary>
        /// From VM - shows the result of the send request
        /// </summary>
        private void waitingResponse_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals(nameof(ShareViewModel.WaitingResponse))) return;

            // The waiting dialog is shown whenever the flag turns on, whatever the current step.
            if (_viewModel.WaitingResponse)
            {
                _waitingResponseDialog.Visibility = Visibility.Visible;
            }


            // A result is handled only after Send has put the window into WaitingResponse and the
            // flag has turned off. An empty or null ErrorMessage counts as success.
            if (_currentState == State.WaitingResponse && !_viewModel.WaitingResponse)
            {
                if(string.IsNullOrEmpty(_viewModel.ErrorMessage))
                {
                    _currentState = State.MessageResult;
                    _waitingResponseDialog.Visibility = Visibility.Hidden;
                    _errorMessageText.Visibility = Visibility.Hidden;
                    _messageResults.Visibility = Visibility.Visible;
                    _okButton.Visibility = Visibility.Visible;

                    // Each address container is shown only if its array is non-null and non-empty.
                    // For example, two delivered addresses and no failures show the sent list and
                    // hide the failed one.
                    if (_viewModel.SentToAdress != null && _viewModel.SentToAdress.Length > 0)
                    {
                        _sentToContainer.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        _sentToContainer.Visibility = Visibility.Hidden;
                    }

                    if (_viewModel.FailedSendingToAdress != null && _viewModel.FailedSendingToAdress.Length > 0)
                    {
                        _failedContainer.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        _failedContainer.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    _currentState = State.ErrorMessage;
                    _waitingResponseDialog.Visibility = Visibility.Hidden;
                    _errorMessageText.Visibility = Visibility.Visible;
                    _okButton.Visibility = Visibility.Visible;
                }
            }
        }

        private void errorMessage_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals(nameof(ShareViewModel.ErrorMessage))) return;

            // A non-empty error switches to the error screen at any step and hides the waiting
            // dialog and the results. Clearing the error only hides the error text and leaves the
            // state unchanged.
            if (string.IsNullOrEmpty(_viewModel.ErrorMessage))
            {
                _errorMessageText.Visibility = Visibility.Hidden;

            }
            else
            {
                _currentState = State.ErrorMessage;
                _waitingResponseDialog.Visibility = Visibility.Hidden;
                _messageResults.Visibility = Visibility.Hidden;
                _errorMessageText.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        ///  Re-checks the validation status when a property changes
        /// </summary>
        private void propertyValidation(object sender, PropertyChangedEventArgs args)
        {
            // Raised for any view model property and for any team or player item property, so Next
            // stays in step with the current selection.
            testSelectionValidation();
        }

        /// <summary>
        ///  Checks if the selection state is valid
        /// </summary>
        private void testSelectionValidation()
        {
            // Validation changes Next only on the three selection steps; on every other step the
            // button is left alone.
            if (_currentState == State.TeamSelection ||
                _currentState == State.PlayerSelection ||
                _currentState == State.EmailInput)
            {
                // IsEnabled is written only when it differs from IsSelectionValid. For example, a
                // valid selection with Next disabled enables it, while a valid selection with Next
                // already enabled changes nothing.
                if (_viewModel.IsSelectionValid && !_nextButton.IsEnabled)
                {
                    _nextButton.IsEnabled = true;
                    return;
                }

                if (!_viewModel.IsSelectionValid && _nextButton.IsEnabled)
                {
                    _nextButton.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// The wizard's steps. ErrorMessage and MessageResult are end screens, reached after
        /// WaitingResponse or whenever an error message is set.
        /// </summary>
        private enum State
        {
            TypeSelection,
            TeamSelection,
            PlayerSelection,
            EmailInput,
            MessageInput,
            WaitingResponse,
            ErrorMessage,
            MessageResult,
        }
    }
}

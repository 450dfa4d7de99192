/*
 * Acts as the application shell. It builds most content views once, hosts the login view and the
 * package bar in their own containers, and swaps the other views into a central content presenter.
 * OnInitialized only looks up named elements, so Start must run afterwards: it resolves services,
 * wires menu and settings events, and hands changeViewRequestHandler to the view model and to
 * every view it shows. As a result, navigation requests come back through that one handler.
 * Switching goes through navigateToView, which asks the current view for permission, lets it
 * finish leaving, and then installs the next view. The shell also rethemes resources when settings
 * change and plays a sync animation when new data changes appear.
 */
using System;
using GALLANIX.MVVM;
using GALLANIX.UI.Extensions;
using GALLANIX.UI.UserControls;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using TELTALIA.ViewModels.Coach;
using UnityEngine;
using Zenject;
using System.Timers;
using SqliteExtensions.Synchronization;
using NoesisExtensions;
using NoesisExtensions.Utilities;
using System.ComponentModel;

namespace TELTALIA.Views.Coach
{
    public class MainView : Noesis.UserControl, IMainView
    {
        private IUSerSettings _userSettings;
        private IBackgroundColorRepository _backgroundColorRepsoitory;
        private SynchronizationService _synchronizationService;
        private SynchronizedUserSettings _synchronizedUserSettings;

        /// <summary>
        /// Opens and closes the modal windows created in changeViewRequestHandler.
        /// </summary>
        private IWindowContentPresenter _widowContentPresenter;

        private Noesis.Button _filesMenu, _coachCornerMenu, _shopMenu, _calendarMenu;
        private Noesis.Storyboard _newSyncChangesAnimation;
        private Noesis.Border _loginViewContainer, _packageViewContainer;
        private Noesis.FrameworkElement _helpContainer;
        private Noesis.ContentPresenter _mainContent;
        private Noesis.Image _clubIcon;
        private Noesis.ToggleButton _helpMenu;
        private PackageView _packageView;
        private LoginView _loginView;
        private FileBrowserView _fileBrowserView;
        private CoachCornerView _coachCornerView;
        private CalendarView _calendarView;
        private EditFileView _editFileView;

        private const string AppBarBackgroundKey = "AppBarBackground";
        private const string PackageBarBackgroundKey = "PackageBarBackground";
        private const string PackageButtonBackgroundKey = "PackageButtonBackground";
        private const string PackageButtonBorderKey = "PackageButtonBorder";
        private const string PackageBarTextBrushKey = "PackageBarTextBrush";
        private const string HelpButtonStyleKey = "HelpButtonStyle";
        private const string TELTALIALogoPlayerPartColorKey = "TELTALIALogoPlayerPartColor";
        private const string TELTALIALogoCirclePartColorKey = "TELTALIALogoCirclePartColor";
        private const string TELTALIATitleSufixColorKey = "TELTALIATitleSufixColor";

        /// <summary>
        /// The view shown in _mainContent. It is null before the first switch and again after the
        /// login view takes over.
        /// </summary>
        private GALLANIX.MVVM.INavigationAware _currentView;
        private MainViewModel _viewModel;

        /// <summary>
        /// One reusable texture: setupIcon loads each club icon into it, which replaces its initial
        /// 1x1 size with the image's.
        /// </summary>
        private Texture2D _texture;

        /// <summary>
        /// Tracks which menu button currently carries the "Selected" tag.
        /// </summary>
        private SelectedButtonGroup _selectedButtonGroup;

        /// <summary>
        /// The handler is attached before the XAML is loaded so that OnInitialized can receive the
        /// Initialized event raised for this control.
        /// </summary>
        public MainView()
        {
            this.Initialized += OnInitialized;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Noesis.GUI.LoadComponent(this, "Assets/Manager/Views/Coach/MainView.xaml");
        }
        /// <summary>
        /// Only caches named elements and the sync storyboard; everything that uses them is wired
        /// later in Start.
        /// </summary>
        public void OnInitialized(object sender, Noesis.EventArgs args)
        {
            _mainContent = this.FindName("MainContent") as Noesis.ContentPresenter;
            _newSyncChangesAnimation = FindResource("NewSyncChangesAnimation") as Noesis.Storyboard;
            _filesMenu = this.FindName("FilesMenu") as Noesis.Button;
            _coachCornerMenu = this.FindName("CoachCornerMenu") as Noesis.Button;
            _calendarMenu = this.FindName("CalendarMenu") as Noesis.Button;
            _shopMenu = this.FindName("ShopMenu") as Noesis.Button;
            _packageViewContainer = this.FindName("PackageViewContainer") as Noesis.Border;
            _loginViewContainer = this.FindName("LoginViewContainer") as Noesis.Border;
            _helpMenu = this.FindName("HelpMenu") as Noesis.ToggleButton;
            _helpContainer = this.FindName("HelpContainer") as Noesis.FrameworkElement;
            _clubIcon = this.FindName("ClubIcon") as Noesis.Image;
        }

        public void Start()
        {
            HelpButton.ContentContainer = this.FindName("GUILayer") as Noesis.FrameworkElement; 
            _userSettings = ServiceLocator.Instance.Container.Resolve<IUSerSettings>();
            _backgroundColorRepsoitory = ServiceLocator.Instance.Container.Resolve<IBackgroundColorRepository>();
            _synchronizationService = ServiceLocator.Instance.Container.Resolve<SynchronizationService>();
            _synchronizedUserSettings = ServiceLocator.Instance.Container.Resolve<SynchronizedUserSettings>();
            _widowContentPresenter = ServiceLocator.Instance.Container.Resolve<IWindowContentPresenter>();

            // These views are created once and reused, so reference comparisons against
            // _currentView can recognise them. Views created with new elsewhere are fresh on each
            // request.
            _packageView = new PackageView();
            _loginView = new LoginView();
            _fileBrowserView = new FileBrowserView();
            _coachCornerView = new CoachCornerView();
            _editFileView = new EditFileView();
            _calendarView = new CalendarView();

            // The package bar and login view live in their own containers rather than in
            // _mainContent, so they can be shown alongside whichever content view is current.
            _packageViewContainer.Child = _packageView;
            _loginViewContainer.Child = _loginView;

            _selectedButtonGroup = new SelectedButtonGroup();

            _filesMenu.Click += onFilesView;
            _coachCornerMenu.Click += onCoachCornerView;
            _calendarMenu.Click += onCalendarView;
            _shopMenu.Click += onShopView;

            // Checking the help toggle opens every help button and navigates to a new tutorials
            // view. Unchecking only hides the help buttons, and a mouse press on the help
            // container unchecks the toggle.
            _helpMenu.Checked += (sender, e) => HelpButton.OpenAll();
            _helpMenu.Checked += (sender, e) => navigateToView(new VideoTutorialsView(), false, null);
            _helpMenu.Unchecked += (sender, e) => HelpButton.HideAll();
            _helpContainer.MouseDown += (sender, e) => _helpMenu.IsChecked = false;

            _texture = new Texture2D(1, 1);
            _viewModel = ServiceLocator.Instance.Container.Instantiate<MainViewModel>();
            this.DataContext = _viewModel;
            // From here on the view model navigates by calling changeViewRequestHandler.
            _viewModel.NavigateTo(changeViewRequestHandler, null);
 
            // Applies theme, icon and background once for the current settings; the handlers below
            // reapply them when the matching setting changes.
            setupViewforApplicationType();
            setupIcon();
            setupBackgroundColor();

            _userSettings.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName.Equals("ApplicationType"))
                {
                    setupViewforApplicationType();
                }
                if(e.PropertyName.Equals("AppBackgroundId"))
                {
                    setupBackgroundColor();
                }
            };

            _synchronizedUserSettings.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName.Equals("ClubIcon"))
                {
                    setupIcon();
                }
            };

            // Covers changes that already exist when Start runs. viewModel_PropertyChanged and the
            // NewChanges event cover later ones.
            if (_viewModel.HasDataChanges)
            {
                _newSyncChangesAnimation.Begin();
            }

            _viewModel.PropertyChanged += viewModel_PropertyChanged;
            _synchronizationService.NewChanges += (source) => _newSyncChangesAnimation.Begin();
        }

        /// <summary>
        /// Starts the animation only when HasDataChanges turns true, not when it is cleared.
        /// </summary>
        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasDataChanges" && _viewModel.HasDataChanges)
            {
                _newSyncChangesAnimation.Begin();
            }
        }



        /// <summary>
        /// Both branches write the same nine resource keys named by the constants, taking each
        /// value from a Coach_ or Player_ source resource or a shared blue or black brush. An
        /// ApplicationType that is neither Coach nor Player leaves the previous values in place.
        /// </summary>
        private void setupViewforApplicationType()
        {
            if (_userSettings.ApplicationType == ApplicationType.Coach)
            {
                Resources.AddOrUpdate(AppBarBackgroundKey, this.FindResource("Coach_AppBarBackground") as Noesis.Brush);
                Resources.AddOrUpdate(PackageBarBackgroundKey, this.FindResource("Coach_PackageBarBackground") as Noesis.Brush);
                Resources.AddOrUpdate(PackageButtonBackgroundKey, this.FindResource("Coach_PackageButtonBackground") as Noesis.Brush);
                Resources.AddOrUpdate(PackageButtonBorderKey, this.FindResource("Coach_PackageButtonBorder") as Noesis.Brush);
                Resources.AddOrUpdate(PackageBarTextBrushKey, this.FindResource("Coach_PackageBarTextBrush") as Noesis.Brush);
                Resources.AddOrUpdate(HelpButtonStyleKey, this.FindResource("Coach_HelpButtonStyle") as Noesis.Style);
                
                Resources.AddOrUpdate(TELTALIALogoPlayerPartColorKey, this.FindResource("TELTALIABlue") as Noesis.Brush);
                Resources.AddOrUpdate(TELTALIALogoCirclePartColorKey, this.FindResource("Coach_TELTALIALogoCirclePartColor") as Noesis.Brush);
                Resources.AddOrUpdate(TELTALIATitleSufixColorKey, this.FindResource("TELTALIABlue") as Noesis.Brush);
            }
            else if (_userSettings.ApplicationType == ApplicationType.Player)
            {
                Resources.AddOrUpdate(AppBarBackgroundKey, this.FindResource("DefaultButtonBlueGradient") as Noesis.Brush);
                Resources.AddOrUpdate(PackageBarBackgroundKey, this.FindResource("Player_PackageBarBackground") as Noesis.Brush);
                Resources.AddOrUpdate(PackageButtonBackgroundKey, this.FindResource("Player_PackageButtonBackground") as Noesis.Brush);
                Resources.AddOrUpdate(PackageButtonBorderKey, this.FindResource("Player_PackageButtonBorder") as Noesis.Brush);
                Resources.AddOrUpdate(PackageBarTextBrushKey, this.FindResource("Player_PackageBarTextBrush") as Noesis.Brush);
                Resources.AddOrUpdate(HelpButtonStyleKey, this.FindResource("Player_HelpButtonStyle") as Noesis.Style);
                Resources.AddOrUpdate(TELTALIALogoPlayerPartColorKey, this.FindResource("Player_TELTALIALogoPlayerPartColor") as Noesis.Brush);
                Resources.AddOrUpdate(TELTALIALogoCirclePartColorKey, this.FindResource("TELTALIABlack") as Noesis.Brush);
                Resources.AddOrUpdate(TELTALIATitleSufixColorKey, this.FindResource("TELTALIABlack") as Noesis.Brush);
            }

        }

        /// <summary>
        /// The checks are separate ifs compared case-sensitively, so a name that matches none of
        /// them does nothing. Every view or window opened here receives this same handler, so its
        /// later requests return here.
        /// </summary>
        private void changeViewRequestHandler(string viewName, object[] args)
        {
            if (viewName.Equals("LoginView"))
            {
                // The login view is shown first. The current content view is then told to leave;
                // once it finishes, the presenter is emptied and _currentView cleared, so the next
                // switch does not ask a previous view.
                _loginView.NavigateTo(changeViewRequestHandler);

                _currentView?.NavigateFrom(() =>
                {
                    _mainContent.Content = null;
                    _currentView = null;
                });
            }

            // Only the package bar navigates; the main content stays as it is.
            if (viewName.Equals("PackageDetails"))
            {
                _packageView.NavigateTo(changeViewRequestHandler, args);
            }

            if(viewName.Equals("CreateNewFileView"))
            {
                // A new instance is created on every request, unlike the cached edit view below.
                navigateToView(new CreateNewFileView(), false, args);
            }

            if (viewName.Equals("EditFileView"))
            {
                navigateToView(_editFileView, false, args);
            }

            if (viewName.Equals("FileBrowserView"))
            {
                // Here the files button is highlighted immediately, not after the current view
                // agrees to leave as on a menu click.
                navigateToView(_fileBrowserView, true, args);
                _selectedButtonGroup.Change(_filesMenu);
            }

            // Any navigation request from the window, whatever its name, makes the window leave;
            // the window presenter is then closed.
            if (viewName.Equals("PurchuaseCoachLicenseWindow"))
            {
                PurchuaseCoachLicenseWindow view = new PurchuaseCoachLicenseWindow();
                _widowContentPresenter.Open(view);
                view.NavigateTo((viewNAme, windowArgs) =>
                {
                    view.NavigateFrom(() =>
                    {
                        _widowContentPresenter.Close();
                    });
                }, args);
            }

            // Uses the same open-and-close-on-any-request pattern as the licence window above.
            if (viewName.Equals("NewsletterConfirmationView"))
            {
                NewsletterConfirmationWindow view = new NewsletterConfirmationWindow();
                _widowContentPresenter.Open(view);
                view.NavigateTo((viewNAme, windowArgs) =>
                {
                    view.NavigateFrom(() =>
                    {
                        _widowContentPresenter.Close();
                    });
                }, args);
            }
        }

        private void onFilesView(object sender, Noesis.RoutedEventArgs args)
        {
            navigateToViewOnButtonClick(_filesMenu, _fileBrowserView, true);
        }

        /// <summary>
        /// Marks the click handled and skips the same-view check used by the other menu buttons.
        /// Once the current view agrees to leave, the new-message flag is cleared and the button
        /// highlighted.
        /// </summary>
        private void onCoachCornerView(object sender, Noesis.RoutedEventArgs args)
        {
            args.Handled = true;

            navigateToView(_coachCornerView, false, null, () =>
            {
                _viewModel.HasNewMessage = false;
                _selectedButtonGroup.Change(_coachCornerMenu);
            });
        }


        private void onCalendarView(object sender, Noesis.RoutedEventArgs args)
        {
            navigateToViewOnButtonClick(_calendarMenu, _calendarView, true);
        }

        private void onShopView(object sender, Noesis.RoutedEventArgs args)
        {
            // A new ShopView never equals _currentView, so the same-view check never suppresses a
            // shop click.
            navigateToViewOnButtonClick(_shopMenu, new ShopView(), false);
        }
        
        /// <summary>
        /// Icon bytes are decoded into the shared texture and shown; with no bytes the image is
        /// collapsed.
        /// </summary>
        public void setupIcon ()
        {
            if (_synchronizedUserSettings.ClubIcon != null)
            {
                _clubIcon.Visibility = Noesis.Visibility.Visible;
                _texture.LoadImage(_synchronizedUserSettings.ClubIcon);
                _clubIcon.Source = new Noesis.TextureSource(_texture);
            }
            else if(_synchronizedUserSettings.ClubIcon == null)
            {
                _clubIcon.Visibility = Noesis.Visibility.Collapsed;
            }
        }
       
        /// <summary>
        /// Ignores a click on the menu for the view already shown. Otherwise the button is
        /// highlighted only after the current view agrees to leave.
        /// </summary>
        private void navigateToViewOnButtonClick(Noesis.Button button,GALLANIX.MVVM.INavigationAware nextView, bool needsPackageView, object[] viewArgumnets = null )
        {
            if (_currentView == nextView) return;

            navigateToView(nextView, needsPackageView, viewArgumnets, () => _selectedButtonGroup.Change(button));
        }

        /// <summary>
        /// Works as a two-step handshake: RequestNavigateFrom lets the current view decide whether
        /// and when to continue, then afterNavigationConfirmation runs. NavigateFrom then lets the
        /// view finish before switchCurrentView installs the next one. With no current view the
        /// switch is immediate, and afterNavigationConfirmation is not called.
        /// </summary>
        private void navigateToView(GALLANIX.MVVM.INavigationAware nextView, bool needsPackageView, object[] viewArgumnets, Action afterNavigationConfirmation = null)
        {
            if (_currentView != null)
            {
                _currentView.RequestNavigateFrom(() =>
                {

                    afterNavigationConfirmation?.Invoke();

                    _currentView.NavigateFrom(() =>
                    {
                        switchCurrentView(nextView, needsPackageView, viewArgumnets);
                    });
                });
            }
            else
            {
                switchCurrentView(nextView, needsPackageView, viewArgumnets);
            }
        }

        /// <summary>
        /// The next view gets changeViewRequestHandler so it can request further navigation, and
        /// only then becomes _currentView. With needsPackageView the package bar is shown with
        /// empty arguments; otherwise it is told to leave with no completion callback.
        /// </summary>
        private void switchCurrentView(GALLANIX.MVVM.INavigationAware nextView, bool needsPackageView, object[] viewArgumnets)
        {
            _mainContent.Content = nextView;
            nextView.NavigateTo(changeViewRequestHandler, viewArgumnets);
            _currentView = nextView;

            if (needsPackageView)
            {
                _packageView.NavigateTo(changeViewRequestHandler, new object[0]);
            }
            else
            {
                _packageView.NavigateFrom(null);
            }
        }

        /// <summary>
        /// An id of 0 selects a built-in light grey of 235/256f, about 0.918, on each channel. Any
        /// other id is looked up in the background color repository, and its R, G and B are passed
        /// directly to FromRgb.
        /// </summary>
        private void setupBackgroundColor()
        {
            if (_userSettings.AppBackgroundId == 0)
            {
                Resources.AddOrUpdate("AppBackground", new Noesis.SolidColorBrush
                    (ColorFactory.FromRgb(
                    235 / 256f,
                    235 / 256f,
                    235 / 256f)));
            }
            else
            {
                var color = _backgroundColorRepsoitory.GetById(_userSettings.AppBackgroundId);

                Resources.AddOrUpdate("AppBackground", new Noesis.SolidColorBrush(ColorFactory.FromRgb(color.R, color.G, color.B)));
            }
        }



        /// <summary>
        /// Keeps at most one button tagged "Selected" by clearing the previous button's tag
        /// whenever another is chosen.
        /// </summary>
        private class SelectedButtonGroup
        {
            private Noesis.Button _lastSelectedButton;

            public void Change(Noesis.Button button)
            {
                // Choosing the already selected button again changes nothing.
                if (_lastSelectedButton == button) return;

                button.Tag = "Selected";

                if (_lastSelectedButton != null)
                {
                    _lastSelectedButton.Tag = null;
                }

                _lastSelectedButton = button;
            }

        }

    }

}

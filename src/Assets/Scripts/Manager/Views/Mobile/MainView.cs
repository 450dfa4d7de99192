/*
 * Hosts the mobile shell: four radio buttons swap a single Border's child between reusable
 * sub-views, and a string-keyed callback lets those sub-views request further navigation.
 * OnInitialized looks up the buttons and the container and builds every sub-view once, so
 * switching tabs reuses the same instances and their state. Each tab handler first asks the
 * current child, if it implements INavigationAware, to leave, passing the swap as its
 * continuation. Start must run after initialization: it resolves the modal presenter, creates the
 * view model, hands it requestNavigation and sets DataContext. requestNavigation maps InitialView,
 * PackageDetails, PackageBrowser and LoginView to a tab check, a direct swap or a modal login.
 */
namespace TELTALIA.Views.Mobile
{
    using System;
    using System.ComponentModel;
    using GALLANIX.MVVM;
    using GALLANIX.UI.UserControls;
    using TELTALIA.ViewModels.Coach;
    using TELTALIA.ViewModels.Mobile;
    using MainViewModel = TELTALIA.ViewModels.Mobile.MainViewModel;
    using Noesis;
    using Zenject;

    public class MainView : UserControl, IMainView
    {   
        private MainViewModel _viewModel;
        private Border _partialViewContainer;
        private RadioButton _fileBrowserButton;
        private RadioButton _messagesRadioButton;
        private RadioButton _packagesButton;
        private RadioButton _settingsButton;

        /// <summary>
        /// Resolved in Start and used to show and remove the login view as a modal.
        /// </summary>
        private IModalViewPresenter _modalPresenter;

        private FileBrowserView _fileBrowserView;
        private PackagesView _packagesView;
        private SettingsView _settingsView;
        private PackageDetailsView _packageDetailsView;
        private LoginView _loginView;
        private MessagesView _messagesView;

        public MainView()
        {
            this.Initialized += this.OnInitialized;
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            GUI.LoadComponent(this, "Assets/Manager/Views/Mobile/MainView.xaml");
        }

        public void OnInitialized(object sender2, Noesis.EventArgs args)
        {
            this._partialViewContainer = this.FindName("PartialViewContainer") as Border;
            this._fileBrowserButton = this.FindName("FileBrowserButton") as RadioButton;
            this._messagesRadioButton = this.FindName("MessagesButton") as RadioButton;
            this._packagesButton = this.FindName("PackagesButton") as RadioButton;
            this._settingsButton = this.FindName("SettingsButton") as RadioButton;

            // Created once and kept for the view's lifetime, so each tab shows the same instance
            // every time it is selected.
            this._fileBrowserView = new FileBrowserView();
            this._packagesView = new PackagesView();
            this._settingsView = new SettingsView();
            this._packageDetailsView = new PackageDetailsView();
            this._loginView = new LoginView();
            _messagesView = new MessagesView();

            this._fileBrowserButton.Checked += (sender, e) =>
            {
                // The outgoing child can defer the swap. A child that is not INavigationAware, or
                // an empty container, gives null here, and the swap then happens at once.
                var fromView = this._partialViewContainer.Child as INavigationAware;
                
                var request = new Action(() =>
                {
                    this._partialViewContainer.Child = this._fileBrowserView;
                    // The file browser is the only tab that receives true as its parameter; the
                    // other tabs pass null.
                    this._fileBrowserView.NavigateTo(requestNavigation, true);

                });

                if (fromView != null)
                {
                    fromView.NavigateFrom(request);
                }
                else
                {
                    request();
                }
            };

            _messagesRadioButton.Checked += (sender, e) =>
            {
                var fromView = _partialViewContainer.Child as INavigationAware;

                var request = new Action(() =>
                {
                    // Opening the messages tab clears the view model's new-message flag.
                    // _viewModel is set only in Start, so this handler needs Start to have run.
                    if(_viewModel.HasNewMessage) _viewModel.HasNewMessage = false;
                    this._partialViewContainer.Child = _messagesView;
                    _messagesView.NavigateTo(requestNavigation, null);

                });

                if (fromView != null)
                {
                    fromView.NavigateFrom(request);
                }
                else
                {
                    request();
                }
            };

            this._packagesButton.Checked += (sender, e) =>
            {
                var fromView = this._partialViewContainer.Child as INavigationAware;

                var request = new Action(() =>
                {
                    this._partialViewContainer.Child = this._packagesView;
                    this._packagesView.NavigateTo(requestNavigation, null);
                });

                if (fromView != null)
                {
                    fromView.NavigateFrom(request);
                }
                else
                {
                    request();
                }
            };
            
            this._settingsButton.Checked += (sender, e) =>
            {
                var fromView = this._partialViewContainer.Child as INavigationAware;

                var request = new Action(() =>
                {
                    this._partialViewContainer.Child = this._settingsView;
                    this._settingsView.NavigateTo(requestNavigation, null);
                });

                if (fromView != null)
                {
                    fromView.NavigateFrom(request);
                }
                else
                {
                    request();
                }
            };

            
        }

        public void Start()
        {
            // requestNavigation needs _modalPresenter and the messages tab needs _viewModel, so
            // both are set here before the view model can call back.
            this._modalPresenter = ServiceLocator.Instance.Container.Resolve<IModalViewPresenter>();
            this._viewModel = ServiceLocator.Instance.Container.Instantiate<MainViewModel>();
            // Any name the view model sends back, for example InitialView, is handled by
            // requestNavigation. Checking the file-browser button there fires its Checked handler.
            this._viewModel.NavigateTo(requestNavigation, null);
            this.DataContext = this._viewModel;
        }

        /// <summary>
        /// Each name is tested separately rather than with else-if, and an unknown name does
        /// nothing. PackageDetails and PackageBrowser swap the child directly: they do not ask the
        /// current child to leave or change which radio button is checked.
        /// </summary>
        private void requestNavigation(string viewName, object[] args)
        {
            if(viewName.Equals("InitialView"))
            {
                this._fileBrowserButton.IsChecked = true;
            }

            if (viewName.Equals("PackageDetails"))
            {
                this._partialViewContainer.Child = this._packageDetailsView;
                this._packageDetailsView.NavigateTo(requestNavigation, args);
            }

            if (viewName.Equals("PackageBrowser"))
            {
                this._partialViewContainer.Child = this._packagesView;
                this._packagesView.NavigateTo(requestNavigation, null);
            }

            if (viewName.Equals("LoginView"))
            {
                // The login view is shown as a modal over the shell, not placed in the container.
                // The callback it receives ignores the name and arguments it is called with.
                this._modalPresenter.Show(_loginView);
                this._loginView.NavigateTo((viewName2, args2) =>
                {
                    // LoginView runs this continuation immediately, so the modal is removed and
                    // the file-browser tab selected within the same call.
                    this._loginView.RequestNavigateFrom(() =>
                    {
                        this._modalPresenter.Remove(_loginView);
                        this._fileBrowserButton.IsChecked = true;
                        UnityEngine.Debug.Log("Tu sam ");
                    });

                }, null);
            }
            

        }

    }
}

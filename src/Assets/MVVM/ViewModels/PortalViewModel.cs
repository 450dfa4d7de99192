/*
 * Lists the organisations the current user belongs to. It fetches them from the shop service each
 * time the view is navigated to. `ConnectingToServer` is true while the request is pending. The
 * success callback and the error callback each clear `ConnectingToServer` again. On failure,
 * `WarningMessage` is set to a localized text instead of filling the list.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
namespace TELTALIA.ViewModels.Mobile
{
	public class PortalViewModel : BaseViewModel
	{
		ShopService _shopService;
		IUSerSettings _userSettings;
		ObservableCollection<OrganisationItemViewModel> _organisations;
		bool _connectingToServer;
		string _warningMessage;

		public Localizator Localizator { get; set; }

		public ObservableCollection<OrganisationItemViewModel> Organisations
		{
			get => _organisations;
			set
			{
				_organisations = value;
				NotifyPropertyChanged(nameof(Organisations));
			}
		}

		public bool ConnectingToServer
		{
			get => _connectingToServer;
			set
			{
				_connectingToServer = value;
				NotifyPropertyChanged(nameof(ConnectingToServer));
			}
		}

		public string WarningMessage
		{
			get => _warningMessage;
			set
			{
				_warningMessage = value;
				NotifyPropertyChanged(nameof(WarningMessage));
			}
		}


		public PortalViewModel(ShopService shopService, IUSerSettings userSettings, Localizator localizator)
		{
			_shopService = shopService;
			_userSettings = userSettings;
			Localizator = localizator;
			Organisations = new ObservableCollection<OrganisationItemViewModel>();
		}


		public void NavigateTo(System.Action<string, object[]> requestNavigation, params object[] parameters)
		{
			// Earlier results and warnings are reset before the request, so a failed retry does
			// not show the old list.
			Organisations.Clear();
			WarningMessage = null;
			ConnectingToServer = true;
			_shopService.GetOrganistaionForUser(_userSettings.UserId, (organisations) =>
			{
				// A new collection replaces the old one instead of being filled item by item, so
				// bound views get a single Organisations change.
				Organisations = new ObservableCollection<OrganisationItemViewModel>(organisations.Select(x => new OrganisationItemViewModel { Organisation = x}));
				ConnectingToServer = false;
			},
			(code, error) =>
			{
				// The error code and error text are not shown. Every failure gets the same
				// localized message.
				ConnectingToServer = false;
				WarningMessage = Localizator.GetTranslationByKey("Could_Not_Connect_To_Server_Message");
			});
		}

		/// <summary>
		/// Leaving this view needs no confirmation or cleanup, so both navigation callbacks are
		/// invoked at once.
		/// </summary>
		public void RequestNavigateFrom(System.Action navigateFrom)
		{
			navigateFrom();
		}

		public void NavigateFrom(System.Action navigationEnded)
		{
			navigationEnded();
		}

	}
}

/*
 * Shows the user's top-level packages and package groups, plus the organisations from the user
 * settings, and creates new packages or groups through a text-input dialog. Item view models
 * navigate through requestNavigationByItem, which remembers which group was opened so that
 * NavigateTo can reopen it when the browser is shown again. Creating a single package is limited
 * for expired coaches by the configured package count; when the limit is reached they are sent to
 * the licence purchase view instead.
 */
using System;
using TELTALIA.DataAccess;
using GALLANIX.MVVM;
using TELTALIA.Models;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALLANIX.Localization;

namespace TELTALIA.ViewModels.Shared
{
	public class PackageBrowserViewModel : BaseViewModel
	{
		IPackageRepository _packageRepository;
		ITextInputDialogPresenter _textInputPresenter;

		ObservableCollection<PackageItemViewModel> packages;
		ObservableCollection<OrganizationItemViewModel> organisations;
		Package _selectedGroup;
		public ObservableCollection<PackageItemViewModel> Packages
		{
			get { return packages; }
			set { packages = value; NotifyPropertyChanged("Packages"); }
		}

		public Package SelectedGroup
		{
			get { return _selectedGroup; }
			set
			{
				_selectedGroup = value;
				NotifyPropertyChanged("SelectedGroup");
			}
		}

		public ObservableCollection<OrganizationItemViewModel> Organisations
		{
			get { return organisations; }
			set { organisations = value; NotifyPropertyChanged("Organisations"); }
		}

		/// <summary>
		/// Captured in NavigateTo; every command and item navigation goes through it.
		/// </summary>
		Action<string, object[]> _requestAnvigation;
		public IUSerSettings UserSettings { get; private set; }

		public Localizator Localizator { get; private set; }

		/// <summary>
		/// Get-only and assigned once in the constructor; it supplies the package limit for expired
		/// coaches.
		/// </summary>
		public Configuration Configuration
		{
			get;
		}

		public ICommand CreateNewPackageCommand { get; private set; }
		public ICommand CreateNewPackageGroupCommand { get; private set; }
		public ICommand ShowRecievedPackagesCommand { get; private set; }
		public ICommand ShowPurchuasedPackagesCommand { get; private set; }

		public PackageBrowserViewModel(IPackageRepository packageRepository,
			ITextInputDialogPresenter textInputPresenter, IUSerSettings userSettings,
			Localizator localizator, Configuration applicationConfiguration)
		{
			_packageRepository = packageRepository;
			_textInputPresenter = textInputPresenter;
			UserSettings = userSettings;
			Localizator = localizator;
			this.Configuration = applicationConfiguration;

			packages = new ObservableCollection<PackageItemViewModel>();
			organisations = new ObservableCollection<OrganizationItemViewModel>();

			CreateNewPackageCommand = new BaseCommand(execute_CreateNewPackage);
			CreateNewPackageGroupCommand = new BaseCommand(execute_CreateNewPackageGroup);
			ShowRecievedPackagesCommand = new BaseCommand(execute_ShowRecievedPackages);
			ShowPurchuasedPackagesCommand = new BaseCommand(execute_ShowPurchuasedPackages);
		}

		public void NavigateTo(Action<string, object[]> requestAnvigation, params object[] parameters)
		{
			_requestAnvigation = requestAnvigation;
			UpdatePackageList();
			// Rebuilt from settings on each visit. Organisation items receive the raw navigation
			// callback, so their navigation leaves SelectedGroup unchanged.
			Organisations = new ObservableCollection<OrganizationItemViewModel>(UserSettings.Organisations.Select(x => new OrganizationItemViewModel(x, _requestAnvigation)));

			// Reopens the last group entered through an item; any other item navigation set
			// SelectedGroup to null, so the browser itself stays shown.
			if (SelectedGroup != null)
			{
				_requestAnvigation("PackageGroup", new object[] { SelectedGroup });
			}
		}

		public void RequestNavigateFrom(Action navigateFrom)
		{
			// Leaving is never blocked: the continuation runs at once, and a null continuation is
			// skipped.
			navigateFrom?.Invoke();
		}

		public void NavigateFrom(Action navigationEnded)
		{
			navigationEnded();
		}

		/// <summary>
		/// The new group is added to the repository and placed at the top of the visible list
		/// without a full reload.
		/// </summary>
		void execute_CreateNewPackageGroup(object o)
		{
			_textInputPresenter.Show(Localizator.GetTranslationByKey("New_Package_Group_Title"), (text) =>
			{
				Package package = new Package();
				package.Name = text;
				package.Type = PackageType.Group;
				_packageRepository.Add(package);
				var packageViewModel = new PackageItemViewModel(_packageRepository, _textInputPresenter, package, requestNavigationByItem);
				packages.Insert(0, packageViewModel);
			}, null);
		}

		void execute_CreateNewPackage(object o)
		{
			// Only expired coaches are limited. With MaxNumberOfCreatedPackages set to 3 and 3
			// packages already created, the purchase view opens with an explanatory text instead
			// of the dialog; users with other rights skip this check.
			if (UserSettings.UserRight == UserRight.ExpiredCoach
				&& _packageRepository.GetCreatedPackageCount() >= Configuration.CoachLimitedConfiguration.MaxNumberOfCreatedPackages)
			{
				_requestAnvigation("PurchuaseCoachLicenseWindow", new object[] { Localizator.GetTranslationByKey("Sales_Screen_Exceeded_Number_Of_Allowed_Packages") });
				return;
			}

			_textInputPresenter.Show(Localizator.GetTranslationByKey("New_Package_Title"), (text) =>
			{
				Package package = new Package();
				package.Name = text;
				_packageRepository.Add(package);
				var packageViewModel = new PackageItemViewModel(_packageRepository, _textInputPresenter, package, requestNavigationByItem);
				packages.Insert(0, packageViewModel);
			}, null);
		}

		void execute_ShowRecievedPackages(object o)
		{
			_requestAnvigation("RecievedPackageBrowser", new object[0]);
		}

		void execute_ShowPurchuasedPackages(object o)
		{
			_requestAnvigation("ArticleBrowser", new object[0]);
		}

		public void UpdatePackageList()
		{
			Packages.Clear();
			// The repository order is reversed, and only Single and Group types are kept, so other
			// package types never appear in this list.
			foreach (var package in _packageRepository.GetTopPackages().Reverse())
			{
				if (package.Type == PackageType.Single || package.Type == PackageType.Group)
				{
					Packages.Add(new PackageItemViewModel(_packageRepository, _textInputPresenter, package, requestNavigationByItem));
				}
			}
		}

		/// <summary>
		/// Wraps the navigation callback so that entering a group records it in SelectedGroup and
		/// any other target clears it, before forwarding the call unchanged.
		/// </summary>
		void requestNavigationByItem(string viewName, object[] args)
		{
			if (viewName.Equals("PackageGroup"))
			{
				SelectedGroup = args[0] as Package;
			}
			else
			{
				SelectedGroup = null;
			}
			_requestAnvigation(viewName, args);
		}
	}
}

/*
 * Backs the drill store screen. On navigation it loads all store articles and the user's available
 * ones, translates each article's levels and wraps every article in an ArticleViewModel flagged as
 * bought and/or available. The buy command first asks the server again whether the article is
 * owned. Then it does one of four things: reports an existing purchase, opens the web store page
 * when there is no in-app store, warns when the store is not initialized, or starts an in-app
 * purchase. Marking an article as bought sets both of its flags and refreshes the command's
 * can-execute state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using Zenject;
using UnityEngine;

namespace TELTALIA.ViewModels.Coach
{
	public class ShopViewModel : BaseViewModel, INavigationAware
	{
		private readonly ShopService _shopService;
		private readonly IInAppPurchaseStore _inAppStore;
		private readonly IWarningDialogPresenter _warningDialogPresenter;
		private readonly IProgressPresenter _progressPresenter;
		
		
		private List<ArticleViewModel> _articles;
		private ArticleViewModel _selectedArticle;
		private string _warningMessage;
		
		public List<ArticleViewModel> Articles
		{
			get { return _articles; }
			set
			{
				_articles = value;
				NotifyPropertyChanged("Articles");
			}
		}

		public ArticleViewModel SelectedArticle
		{
			get { return _selectedArticle; }
			set
			{
				_selectedArticle = value;
				NotifyPropertyChanged("SelectedArticle");
			}
		}

		public string WarningMessage
		{
			get { return _warningMessage; }
			set
			{
				_warningMessage = value;
				NotifyPropertyChanged("WarningMessage");
			}
		}

		public IUSerSettings UserSettings { get; private set; }
		public Localizator Localizator { get; private set; }
		
		
		
		/// <summary>
		/// IsArticleBought comes from the server's bought list; IsAviable is true when the article
		/// is bought or its price is zero.
		/// </summary>
		public class ArticleViewModel : BaseViewModel
		{
			private Article _article;
			private bool _isArticleBought;
			private bool _isAvailable;

			public Article Article
			{
				get { return _article; }
				set
				{
					_article = value;
					NotifyPropertyChanged("Article");
				}
			}

			public bool IsArticleBought
			{
				get { return _isArticleBought; }
				set
				{
					_isArticleBought = value;
					NotifyPropertyChanged("IsArticleBought");
				}
			}

			public bool IsAviable
			{
				get { return _isAvailable; }
				set
				{
					_isAvailable = value;
					NotifyPropertyChanged("IsAviable");
				}
			}
		}
		
		
		
		public ICommand OpenPackagePurchuaseCommand { get; private set; }
		
		public RelayCommand BuyCommand { get; private set; }

		public ShopViewModel(ShopService shopService, Localizator localizator, IInAppPurchaseStore inAppPurchaseStoreListener, IUSerSettings userSettings, IWarningDialogPresenter warningDialogPresenter, IProgressPresenter progressPresenter)
		{
			_shopService = shopService;
			Localizator = localizator;
			_inAppStore = inAppPurchaseStoreListener;
			UserSettings = userSettings;
			_warningDialogPresenter = warningDialogPresenter;
			_progressPresenter = progressPresenter;

			// canExecute_Buy is checked again when UpdateCanExecute is called, which
			// SetSelectedArticleAsBought does after a purchase.
			BuyCommand = new RelayCommand(execute_Buy, canExecute_Buy, this);
		}
		
		public void NavigateTo(Action<string, object[]> requestNavigation, params object[] parameters)
		{
			// The calls are nested: the available-articles request starts only after the full list
			// arrives, and Articles is built only when both succeed.
			_shopService.GetDrillStoreArticles(drillStoreArticles =>
			                                   {
			                                   	_shopService.GetAvailableDrillStoreArticles(UserSettings.ApplicationType, availableArticles =>
			                                   	                                                                          {
			                                   		                       				foreach (var drillStoreArticle in drillStoreArticles)
			                                   		                       				{
			                                   		                       					// Levels are replaced in place with their
			                                   		                       					// translations, so from here on the Article objects
			                                   		                       					// hold display text.
			                                   		                       					drillStoreArticle.Levels = drillStoreArticle.Levels.Select(x => Localizator.GetTranslation(x)).ToArray();
			                                   		                       				}

			                                   		                       				Articles = drillStoreArticles.Select(x => new ArticleViewModel{Article = x}).ToList();
			                                   		                       				// The first article is selected; with an empty list
			                                   		                       				// SelectedArticle is null and canExecute_Buy returns
			                                   		                       				// false.
			                                   		                       				SelectedArticle = Articles.FirstOrDefault();

			                                   		                       				// Only entries flagged Bought count, matched by Uid.
			                                   		                       				// Example: available {Uid 7 bought, Uid 9 not
			                                   		                       				// bought} marks only article 7 as bought, and
			                                   		                       				// article 9 is available only if its Price is 0.
			                                   		                       				var availableArticlesUid = new HashSet<long>(availableArticles.Where(x => x.Bought).Select(x => x.Uid));
			                                   		                       				foreach (var articleViewModel in Articles)
			                                   		                       				{
			                                   		                       					articleViewModel.IsArticleBought = availableArticlesUid.Contains(articleViewModel.Article.Uid);
			                                   		                       					articleViewModel.IsAviable = articleViewModel.IsArticleBought || articleViewModel.Article.Price == 0f;
			                                   		                       				}
			                                   		                       			}, (errorCode, message) => 
																					{
																						// Error code 503 gives the could-not-connect text,
																						// and any other code gives the server error text.
																						WarningMessage = errorCode == 503 ? 
																							Localizator.GetTranslationByKey("Could_Not_Connect_To_Server_Message_2") : 
																							WarningMessage = Localizator.GetTranslationByKey("Server_Error_Message");
																					});
													            }, (errorCode, message) => 
      															{
      																WarningMessage = errorCode == 503 ? 
      																	Localizator.GetTranslationByKey("Could_Not_Connect_To_Server_Message_2") : 
      																	WarningMessage = Localizator.GetTranslationByKey("Server_Error_Message");
      															});
		}

		public void RequestNavigateFrom(Action navigateFrom)
		{
			// Leaving this screen is never blocked; both navigation callbacks run at once.
			navigateFrom();
		}

		public void NavigateFrom(Action navigationEnded)
		{
			navigationEnded();
		}

		private void execute_Buy(object o)
		{
			// The progress dialog covers the ownership check and is closed in both the success and
			// the failure callback.
			_progressPresenter.Show(Localizator.GetTranslationByKey("Package_Purchase_In_Progress_Title"), Localizator.GetTranslationByKey("Package_Purchase_In_Progress_Message"));

			_shopService.GetAvailableDrillStoreArticles(
				UserSettings.ApplicationType,
				drillStoreArticles =>
				{
					_progressPresenter.Close();

					// Ownership is checked against the server's current list rather than the local
					// flags; SetSelectedArticleAsBought is handed to the warning dialog as its
					// callback.
					if (drillStoreArticles.Any(x => x.Uid == SelectedArticle.Article.Uid && x.Bought))
					{
						_warningDialogPresenter.Show(
							Localizator.GetTranslationByKey("Package_Purchase_User_Already_Has_Package_Ttitle"),
							Localizator.GetTranslationByKey("Package_Purchase_User_Already_Has_Package_Message"),
							SetSelectedArticleAsBought);

						return;
					}

					// Without in-app store support the purchase continues on the web store page
					// for this article's Uid, and nothing is marked bought here.
					if (!_inAppStore.SupportsInAppStore)
					{
						Application.OpenURL(string.Format("https://store.example/web/drill-store/{0}", SelectedArticle.Article.Uid));
						
						return;
					}

					if (!_inAppStore.IsInitialized)
					{
						_warningDialogPresenter.Show("Store not available", "There was a problem during the store initialization. Restart the app and try again.");
						return;
					}

					// The article is marked bought only through the SetSelectedArticleAsBought
					// callback passed here; the other two callback arguments are null.
					_inAppStore.BuyArticle(
						SelectedArticle.Article,
						null,
						SetSelectedArticleAsBought, null);
				},
				(errorCode, message) =>
				{
					_progressPresenter.Close();
					_warningDialogPresenter.Show(
						Localizator.GetTranslationByKey("Package_Purchase_Error_While_Verifying_If_Package_Was_Already_Purchased_Title"),
						Localizator.GetTranslationByKey("Package_Purchase_Error_While_Verifying_If_Package_Was_Already_Purchased_Message"));
				});
		}

		/// <summary>
		/// Enabled only for a Coach whose selected article is priced and not yet available. After
		/// that, when the in-app store is not supported it is always enabled because execute_Buy
		/// opens the web store; otherwise CanBuyArticle decides.
		/// </summary>
		private bool canExecute_Buy(object o)
		{
			if (UserSettings.UserRight != UserRight.Coach)
				return false;

			if (SelectedArticle == null)
				return false;

			if (SelectedArticle.Article.Price == 0)
				return false;

			if (SelectedArticle.IsAviable)
				return false;

			return false == _inAppStore.SupportsInAppStore || _inAppStore.CanBuyArticle(SelectedArticle.Article);
		}

		/// <summary>
		/// Setting IsAviable to true makes canExecute_Buy return false, so UpdateCanExecute
		/// disables buying for this article.
		/// </summary>
		private void SetSelectedArticleAsBought()
		{
			SelectedArticle.IsArticleBought = true;
			SelectedArticle.IsAviable = true;
			BuyCommand.UpdateCanExecute();
		}
	}
}

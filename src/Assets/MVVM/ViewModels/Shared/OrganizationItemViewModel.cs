/*
 * Wraps an organisation membership for display. It exposes a command that asks the navigation
 * callback given at construction to open "ArticleBrowser" for that organisation.
 */
using GALLANIX.MVVM;
using TELTALIA.Models;
using System;
using System.Windows.Input;
namespace TELTALIA.ViewModels.Shared
{
	public class OrganizationItemViewModel
	{
		Action<string, object[]> _requestNavigation;

		public MemberInOrganisation Organisation { get; private set; }
		public ICommand ShowArticlesCommand { get; private set; }

		public OrganizationItemViewModel(MemberInOrganisation organization, Action<string, object[]> requestNavigation)
		{
			Organisation = organization;
			_requestNavigation = requestNavigation;
			ShowArticlesCommand = new BaseCommand(execute_ShowArticles);
		}

		void execute_ShowArticles(object o)
		{
			// The membership object itself is passed as the only navigation parameter.
			_requestNavigation("ArticleBrowser", new object[] { Organisation });
		}
	}
}

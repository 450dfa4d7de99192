/*
 * A package item for an opened group; it adds nothing to PackageItemViewModel and hands its four
 * arguments straight to that constructor.
 */
using System;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.Models;
using TELTALIA.ViewModels.Shared;

namespace TELTALIA.ViewModels.Coach
{
    /// <summary>
    /// A package shown inside an opened group.
    /// </summary>
    public class PackageInGroupViewModel : PackageItemViewModel
    {
        public PackageInGroupViewModel(IPackageRepository packageRepository, ITextInputDialogPresenter textInputPresenter, Package package, Action<string, object[]> requestNavigation)
            : base(packageRepository, textInputPresenter, package, requestNavigation)
        {
        }
    }
}

/*
 * Mobile message list view model that forwards its services to the shared base class. It only
 * supplies the text shown once a received file has been downloaded.
 */
using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.DataAccess;
using TELTALIA.ViewModels.Shared;
using TELTALIA.Models;
using TELTALIA.Views.Coach;
using System;
using UnityEngine;

namespace TELTALIA.ViewModels.Mobile
{
    public class MessagesViewModel : Shared.MessagesViewModel
    {
        public MessagesViewModel(IRecievedFileRepository recievedFileRepository, IShareService shareService, IUSerSettings userSettings,
            IOptionDialogPresenter optionDialog, Localizator localizator)
            : base(recievedFileRepository, shareService, userSettings, optionDialog, localizator)
        {
        }

        protected override string getFileDownloadedMessage(RecievedFile recievedFile)
        {
            // The file name is upper-cased for display, so a file named "drill" is announced as
            // "DRILL".
            return "The file "+ recievedFile.FileName.ToUpper() +" is now in your filelist.";
        }
    }
}

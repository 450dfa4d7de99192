/*
 * Shows one received file and lets the user delete it or download and import it. `NavigateTo`
 * loads the file by the id it is given and stores the navigation callback that later actions use.
 * Both commands first ask for confirmation through the option dialog. The download path then runs
 * a progress dialog and reacts to status callbacks from the share service. Every finished import,
 * successful or failed, navigates to "AnyView", closes the progress dialog and shows a result
 * dialog. Dismissing that dialog clears `Message`.
 */
using TELTALIA.DataAccess;
using TELTALIA.Models;
using System;
using System.Collections.Generic;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using System.ComponentModel;
using System.Linq;
namespace TELTALIA.ViewModels.Shared
{
	public class MessageDetailsViewModel : BaseViewModel, INavigationAware
	{
		IRecievedFileRepository _recievedFileRepository;
		IShareService _shareService;
		IOptionDialogPresenter _optionDialog;
		IWarningDialogPresenter _warningDialog;
		IProgressPresenter _progressPresenter;
		RecievedFile _message;
		/// <summary>
		/// Set in `NavigateTo`. The delete and download actions need it, so they must not run
		/// before navigation.
		/// </summary>
		Action<string, object[]> _navigationRequest;

		public RecievedFile Message
		{
			get => _message;
			set
			{
				_message = value;
				NotifyPropertyChanged(nameof(Message));
			}
		}

		public Localizator Localizator { get; private set; }
		public RelayCommand DeleteMessageCommand { get; private set; }
		public RelayCommand DownloadMessageCommand { get; private set; }

		public MessageDetailsViewModel(IRecievedFileRepository recievedFileRepository, IShareService shareService, IUSerSettings userSettings, IOptionDialogPresenter optionDialog, IWarningDialogPresenter warningDialog, IProgressPresenter progressPresenter, Localizator localizator)
		{
			_recievedFileRepository = recievedFileRepository;
			_shareService = shareService;
			_optionDialog = optionDialog;
			_warningDialog = warningDialog;
			_progressPresenter = progressPresenter;
			Localizator = localizator;
			DeleteMessageCommand = new RelayCommand(execute_DeleteMessage, canExecute_DeleteMessage, this);
			DownloadMessageCommand = new RelayCommand(execute_DownloadMessage, canExecute_DownloadMessage, this);
		}

		public void NavigateFrom(Action navigationEnded)
		{
			navigationEnded();
		}

		public void RequestNavigateFrom(System.Action navigateFrom)
		{
		}

		public void NavigateTo(Action<string, object[]> navigationRequest, params object[] parameters)
		{
			this._navigationRequest = navigationRequest;
			// The first parameter must be the file id as a string in Guid format. `new Guid`
			// throws on null or malformed text.
			string recievedFileId = parameters[0] as string;
			Message = _recievedFileRepository.GetById(new Guid(recievedFileId));
			UnityEngine.Debug.Log(Message);
		}


		/// <summary>
		/// Removal happens only in the "Yes" callback. The other two callbacks do nothing, so
		/// declining or dismissing leaves the file in place.
		/// </summary>
		void execute_DeleteMessage(object o)
		{
			_optionDialog.Show(Localizator.GetTranslationByKey("Delete_Imported_File_Title"),
							Localizator.GetTranslationByKey("Delete_Imported_File_Message"),
							Localizator.GetTranslationByKey("Yes_Text"),
							Localizator.GetTranslationByKey("No_Text"),
							() =>
							{
								_recievedFileRepository.Remove(Message);
								_navigationRequest("AnyView", new object[0]);
							},
							() =>
							{
							},
							() =>
							{

							});

		}

		bool canExecute_DeleteMessage(object o)
		{
			if (Message != null)
				return true;
			else
				return false;
		}

		void execute_DownloadMessage(object o)
		{
			// The message is captured locally, so the callbacks below still refer to the same file
			// if `Message` is later set to null.
			RecievedFile fileToDownload = Message;
			string dialogMessage = "";
			string dialogTitle = "";
			string importingTitle = "";
			// Packages and other files use different localized titles, prompts and progress
			// titles. In every case the file name is shown upper-cased.
			if (fileToDownload.FileType == RecievedFileType.Package)
			{
				dialogTitle = Localizator.GetTranslationByKey("Download_Recieved_Package_Title");
				dialogMessage = string.Format(Localizator.GetTranslationByKey("Download_Recieved_Package_Message"), fileToDownload.FileName.ToUpper());

				importingTitle = Localizator.GetTranslationByKey("Importing_Package_Title");
			}
			else
			{
				dialogTitle = Localizator.GetTranslationByKey("Download_Recieved_File_Title");
				dialogMessage = string.Format(Localizator.GetTranslationByKey("Download_Recieved_File_Message"), fileToDownload.FileName.ToUpper());

				importingTitle = Localizator.GetTranslationByKey("Importing_File_Title");
			}


			_optionDialog.Show(dialogTitle, dialogMessage, Localizator.GetTranslationByKey("Yes_Text"), Localizator.GetTranslationByKey("No_Text"),
							() =>
							{
								// The progress dialog cannot be cancelled, so the import runs
								// until the share service reports success or error.
								_progressPresenter.Show(new ProgresPresenterOptions { Title = importingTitle, CanBeCanceled = false },
																		(cancelationToken, progress, completed) =>
																		{
																			progress.Report(Localizator.GetTranslationByKey("Connecting_To_Server_Message"));
																			// This callback may be called several times. Success
																			// and Error finish the flow, and any other status
																			// only updates the progress text.
																			_shareService.DownloadAndImportRecievedFile(fileToDownload.Id,
																																										(status, tile, message, data) =>
																																										{
																																											if (status == ImportingRecievedFileStatus.Succesfull)
																																											{
																																												// Navigation and `completed()` run before the result
																																												// dialog, so the dialog appears after the progress
																																												// view has closed.
																																												_navigationRequest("AnyView", null);
																																												completed();

																																												if (fileToDownload.FileType == RecievedFileType.Package)
																																													_warningDialog.Show(Localizator.GetTranslationByKey("Imported_Sucesfully_Title").ToUpper(),
																																																							string.Format(Localizator.GetTranslationByKey("Imported_Package_Sucesfully_Message"), fileToDownload.FileName.ToUpper()),
																																																							() =>
																																																							{
																																																								Message = null;
																																																							});
																																												else
																																												{
																																													// For non-package imports, `data` carries the set of
																																													// newly created tags. One tag adds the singular
																																													// sentence, and more than one adds the plural
																																													// sentence with the count. For example, 3 tags
																																													// append the plural text formatted with "3". Zero
																																													// tags add nothing.
																																													HashSet<string> newTags = data as HashSet<string>;

																																													string messageText = string.Format(Localizator.GetTranslationByKey("Imported_File_Sucesfully_Message"), fileToDownload.FileName.ToUpper());

																																													if (newTags.Count() == 1)
																																													{
																																														messageText += Environment.NewLine + Environment.NewLine + string.Format(Localizator.GetTranslationByKey("Imported_File_Succesfully_New_Tag_Text"), newTags.Count.ToString());
																																													}
																																													if (newTags.Count() > 1)
																																													{
																																														messageText += Environment.NewLine + Environment.NewLine + string.Format(Localizator.GetTranslationByKey("Imported_File_Succesfully_New_Tags_Text"), newTags.Count.ToString());
																																													}

																																													_warningDialog.Show(Localizator.GetTranslationByKey("Imported_Sucesfully_Title").ToUpper(),
																																																							messageText,
																																																							() =>
																																																							{
																																																								Message = null;
																																																							});
																																												}
																																											}
																																											else if (status == ImportingRecievedFileStatus.Error)
																																											{
																																												_navigationRequest("AnyView", null);
																																												completed();
																																												// On failure, the title and text supplied by the
																																												// share service are shown as they are.
																																												_warningDialog.Show(tile, message, () =>
																																													{
																																														Message = null;
																																													});
																																											}
																																											else
																																											{
																																												progress.Report(message);
																																											}
																																										});
																		});

							}, () =>
							{
							}, () =>
						 {
						 });

		}

		bool canExecute_DownloadMessage(object o)
		{
			// Download is offered only for a loaded file that is neither downloaded yet nor
			// expired.
			if ((Message != null) && !Message.IsDownloaded && !Message.HasExpired)
				return true;
			else
				return false;
		}

		void messageItem_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Re-evaluates only the delete command's enabled state.
			DeleteMessageCommand.UpdateCanExecute();
		}
	}
}

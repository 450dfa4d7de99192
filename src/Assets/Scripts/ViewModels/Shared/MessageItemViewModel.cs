/*
 * Wraps one RecievedFile for display in the message list. Construction copies the sender, message
 * and file name, and turns the file's expiration timestamp into a whole-day count and a localized
 * label, both computed once. Only IsDownloaded and IsSelected raise change notifications, and the
 * parent list watches these to enable deletion.
 */
using GALLANIX;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using TELTALIA.Models;
using System;

namespace TELTALIA.ViewModels.Shared
{
    public class MessageItemViewModel : BaseViewModel
    {
        RecievedFile _recievedFile;
        bool _isDownloaded;
        bool _isSelected;

        public string FromEmail { get; set; }
        public int DayUntilExpiration { get; set; }
        public string ExpirationText { get; set; }
        public string Name { get; set; }
        public string Message { get; set; }
        public RecievedFile File { get { return _recievedFile; } }

        public bool IsDownloaded
        {
            get { return _isDownloaded; }
            set { _isDownloaded = value; NotifyPropertyChanged("IsDownloaded"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; NotifyPropertyChanged("IsSelected"); }
        }

        public bool HasExpired { get; set; }
        public RecievedFileType FileType { get; set; }

        public MessageItemViewModel(RecievedFile recievedFile, Localizator localizator)
        {
            _recievedFile = recievedFile;
            FromEmail = recievedFile.SentFromEmail;
            Message = recievedFile.Message;
            Name = recievedFile.FileName;

            // Seconds left are ExpirationDate minus the current UTC Unix time, cast to int. For
            // example, 3 days and 5 hours ahead gives 277,200 seconds, so Days is 3.
            TimeSpan timeSpan = new TimeSpan(0, 0, (int)(recievedFile.ExpirationDate - DateTimeHelper.ToUnixTimeStampFromUtc(DateTime.UtcNow)));

            // The stored HasExpired flag overrides the computed time: an expired file shows 0 days
            // even when its timestamp lies in the future.
            if(recievedFile.HasExpired)
            {
                HasExpired = true;
                DayUntilExpiration = 0;
            }
            else
            {
                HasExpired = false;
                // A past timestamp on a file not flagged as expired gives negative Days, which is
                // clamped to 0.
                if(timeSpan.Days < 0)
                {
                    DayUntilExpiration = 0;
                }
                else
                {
                    DayUntilExpiration = timeSpan.Days;
                }
            }
            ExpirationText = string.Format(localizator.GetTranslationByKey("Days_Until_Expiration_Text"), DayUntilExpiration);
            IsDownloaded = recievedFile.IsDownloaded;
            FileType = recievedFile.FileType;
        }
    }
}

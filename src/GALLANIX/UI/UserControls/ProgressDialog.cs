/*
 * Loads its layout from XAML and hides itself once it is initialized. A cancelable show hands the
 * operation a new token, the dialog as its progress sink and Close to call when it is done. The
 * token's Canceled event is tied to Close, so after a cancel the dialog stays open until every
 * registered stop has reported back.
 */
using System;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using Noesis;

namespace GALLANIX.UI.UserControls
{
    /// <summary>
    /// Shows the progress of an operation; a cancelable one gets a cancel button that cancels its token.
    /// The dialog closes when the operation completes or its cancelation has ended.
    /// </summary>
    public class ProgressDialog : NoesisUserControl, IProgressPresenter, GALLANIX.MVVM.IProgress<string>
    {
        private TextBlock _title;
        private TextBlock _text;
        private Button _cancelButton;
        private CancelationToken _cancelationToken;
        private Localizator _localizator;

        /// <summary>
        /// Must be set after OnInitialized has found the cancel button, since the setter writes the
        /// button's text at once.
        /// </summary>
        public Localizator Localizator
        {
            get { return _localizator; }
            set
            {
                _localizator = value;
                _cancelButton.Content = value.GetTranslationByKey("Cancel_Text_CV_UI_UserControls_ProgressDialog");
            }
        }

        public ProgressDialog()
        {
            GUI.LoadComponent(this, "Assets/GALLANIX/UserControls/ProgressDialog/ProgressDialog.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            Visibility = Visibility.Collapsed;
            _title = FindName("Title") as TextBlock;
            _text = FindName("Text") as TextBlock;
            _cancelButton = FindName("CancelButton") as Button;
            _cancelButton.Click += (clickSender, e) =>
            {
                // Disabling the button shows that the cancelation is running; open enables it
                // again for the next operation.
                _cancelButton.IsEnabled = false;
                _cancelationToken.Cancel();
            };
        }

        public void Show(ProgresPresenterOptions option, Action<CancelationToken, GALLANIX.MVVM.IProgress<string>, Action> action)
        {
            // Each show creates a new token, so a cancel from an earlier operation does not carry
            // over.
            _cancelationToken = new CancelationToken();
            _cancelationToken.Canceled += Close;
            open(option.Title, "", option.CanBeCanceled);
            // The operation runs only after the dialog is visible, so it can report progress or
            // call Close at once.
            action(_cancelationToken, this, Close);
        }

        public void Show(string title, string initialText)
        {
            // Shows no cancel button and creates no token, so only a call to Close hides the
            // dialog.
            open(title, initialText, false);
        }

        public void Close()
        {
            Visibility = Visibility.Collapsed;
        }

        public void ReportProgress(string text)
        {
            _text.Text = text;
        }

        /// <summary>
        /// Forwards the progress interface's Report to ReportProgress, which sets the shown text.
        /// </summary>
        public void Report(string progress)
        {
            ReportProgress(progress);
        }

        private void open(string title, string text, bool canBeCanceled)
        {
            _title.Text = title;
            _text.Text = text;
            _cancelButton.IsEnabled = true;
            _cancelButton.Visibility = canBeCanceled ? Visibility.Visible : Visibility.Collapsed;
            Visibility = Visibility.Visible;
        }
    }
}

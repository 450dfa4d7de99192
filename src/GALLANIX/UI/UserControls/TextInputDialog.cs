/*
 * Loads its layout from XAML and hides itself once it is initialized. Each Show sets the message,
 * clears the input and replaces the callbacks from any earlier show.
 */
using System;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using Noesis;

namespace GALLANIX.UI.UserControls
{
    /// <summary>Asks for a text under a message; OK hands the text on, Cancel runs the cancel action.</summary>
    public class TextInputDialog : NoesisUserControl, ITextInputDialogPresenter
    {
        private TextBlock _message;
        private TextBox _input;
        private Button _okButton;
        private Button _cancelButton;
        private Action<string> _onComplete;
        private Action _onCancel;
        private Localizator _localizator;

        /// <summary>
        /// Must be set after OnInitialized has found both buttons, since the setter writes their
        /// text at once.
        /// </summary>
        public Localizator Localizator
        {
            get { return _localizator; }
            set
            {
                _localizator = value;
                _okButton.Content = value.GetTranslationByKey("Ok_Text_CV_UI_UserControls_TextInputDialog");
                _cancelButton.Content = value.GetTranslationByKey("Cancel_Text_CV_UI_UserControls_TextInputDialog");
            }
        }

        public TextInputDialog()
        {
            GUI.LoadComponent(this, "Assets/GALLANIX/UserControls/TextInputDialog/TextInputDialog.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            Visibility = Visibility.Collapsed;
            _message = FindName("Message") as TextBlock;
            _input = FindName("Input") as TextBox;
            _okButton = FindName("OkButton") as Button;
            _cancelButton = FindName("CancelButton") as Button;
            _okButton.Click += (clickSender, e) =>
            {
                // The dialog hides before the callback runs, so a callback that calls Show again
                // leaves the dialog visible.
                Visibility = Visibility.Collapsed;
                // onComplete is called without a null check, so a show must always pass one.
                _onComplete(_input.Text);
            };
            _cancelButton.Click += (clickSender, e) =>
            {
                Visibility = Visibility.Collapsed;
                // The cancel action may be null, and then Cancel only hides the dialog.
                _onCancel?.Invoke();
            };
        }

        public void Show(string message, Action<string> onComplete, Action onCancel = null)
        {
            _message.Text = message;
            // The input is cleared so text from an earlier show does not appear again.
            _input.Text = "";
            _onComplete = onComplete;
            _onCancel = onCancel;
            Visibility = Visibility.Visible;
        }
    }
}

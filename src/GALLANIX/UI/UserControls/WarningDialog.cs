/*
 * Loads its layout from XAML and hides itself once it is initialized. The overloads default to no
 * discard action and an exitable dialog; the ShowTranslated overloads treat the title and text as
 * keys and look them up through Localizator first.
 */
using System;
using GALLANIX.Localization;
using GALLANIX.MVVM;
using Noesis;

namespace GALLANIX.UI.UserControls
{
    /// <summary>A message with a title; the user closes it (when it can be exited), which runs its discard action.</summary>
    public class WarningDialog : NoesisUserControl, IWarningDialogPresenter
    {
        private TextBlock _title;
        private TextBlock _text;
        private Button _closeButton;
        private Action _discard;

        /// <summary>
        /// Must be set before any ShowTranslated call, since those calls use it without a null
        /// check.
        /// </summary>
        public Localizator Localizator { get; set; }

        public WarningDialog()
        {
            GUI.LoadComponent(this, "Assets/GALLANIX/UserControls/WarningDialog/WarningDialog.xaml");
        }

        protected override void OnInitialized(object sender, Noesis.EventArgs args)
        {
            Visibility = Visibility.Collapsed;
            _title = FindName("Title") as TextBlock;
            _text = FindName("Text") as TextBlock;
            _closeButton = FindName("CloseButton") as Button;
            _closeButton.Click += (clickSender, e) =>
            {
                // The dialog closes before discard runs, so a discard action that shows a new
                // warning leaves that warning visible.
                Close();
                _discard?.Invoke();
            };
        }

        public void Show(string title, string text) => Show(title, text, null, true);
        public void ShowTranslated(string title, string text) => ShowTranslated(title, text, null, true);
        public void Show(string title, string text, bool canExit) => Show(title, text, null, canExit);
        public void ShowTranslated(string title, string text, bool canExit) => ShowTranslated(title, text, null, canExit);
        public void Show(string title, string message, Action discard) => Show(title, message, discard, true);
        public void ShowTranslated(string title, string message, Action discard) => ShowTranslated(title, message, discard, true);

        public void ShowTranslated(string title, string text, Action discard, bool canExit)
        {
            // A key with no translation in the loaded language or in English is shown as the
            // missing-translation text.
            Show(Localizator.GetTranslationByKey(title), Localizator.GetTranslationByKey(text), discard, canExit);
        }

        public void Show(string title, string text, Action discard, bool canExit)
        {
            _title.Text = title;
            _text.Text = text;
            // Each show replaces the discard action from any earlier show.
            _discard = discard;
            // When canExit is false the close button is hidden, so the warning stays until code
            // calls Close, and discard never runs.
            _closeButton.Visibility = canExit ? Visibility.Visible : Visibility.Collapsed;
            Visibility = Visibility.Visible;
        }

        public void Close()
        {
            Visibility = Visibility.Collapsed;
        }
    }
}

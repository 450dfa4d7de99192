/*
 * A two-button dialog user control. OnInitialized hides it, finds its XAML parts and wires the
 * left, right and close buttons, plus a press handler on the container. Show fills in the texts,
 * stores the three callbacks and makes the dialog visible. Each way out runs one callback and then
 * collapses the dialog: the left and right buttons run their own callbacks, while the close button
 * and a press outside the content run discard.
 */
using System;
using GALLANIX.MVVM;
using Noesis;

namespace GALLANIX.UI.UserControls
{	
	public class DialogBox : UserControl, IOptionDialogPresenter
    {
		// Private members
		private Button _leftButton = null;
		private Button _rightButton = null;
		private Button _closeButton = null;
		private TextBlock _title = null;
		private TextBlock _text = null;

		/// <summary>
		/// Callbacks stay stored after hiding until the next Show replaces them.
		/// </summary>
		private Action _leftButtonClick = null;
		private Action _rightButtonClick = null;
		private Action _discard = null;

		private FrameworkElement _container = null;
		private FrameworkElement _content = null;

		//////////////////////////////////////
		// Public members
		//////////////////////////////////////
		
		// Constructor
		public DialogBox()
		{
			Initialized += OnInitialized;
			InitializeComponent();
		}
		
		//////////////////////////////////////
		// Private methods
		//////////////////////////////////////

		private void InitializeComponent()
		{
		    GUI.LoadComponent(this, "Assets/GALLANIX/UserControls/DialogBox/DialogBox.xaml");
		}

		//////////////////////////////////////
		// Public members
		//////////////////////////////////////

		// These are called after InitializeComponent()

		public void OnInitialized(object sender, Noesis.EventArgs args)
		{
            // Starts hidden; hide later uses Collapsed, which, unlike Hidden, also frees the
            // layout space.
            Visibility = Visibility.Hidden;

			_leftButton = FindName("LeftButton") as Button;
			_rightButton = FindName("RightButton") as Button;
			_closeButton = FindName("CloseButton") as Button;
			_title = FindName("Title") as TextBlock;
			_text = FindName("Text") as TextBlock;

            _leftButton.Click += onLeftButtonClick;
            _rightButton.Click += onRightButtonClick;
			_container = FindName("Container") as FrameworkElement;
			_content = FindName("Content") as FrameworkElement;

            _closeButton.Click += (object clickSender, RoutedEventArgs e) =>
            {
                if(_discard != null)
                    _discard();

                hide();
            };
            
            // Only one input path is hooked: touch on Android and iOS, mouse on any other
            // platform.
            if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                _container.TouchDown += container_TouchDown;
                return;
            }

            _container.MouseDown += container_MouseDown;
        }
        
        /// <summary>
        /// Needs OnInitialized to have run. The title and both button texts are upper-cased, so
        /// they must not be null; the message is shown as given, and any callback may be null.
        /// </summary>
        public void Show(string title, string message, string leftButtonText, string rightButtonText, Action leftButtonClick, Action rightButtonClick, Action discard)
        {
            _title.Text = title.ToUpper();
            _text.Text = message;
            _leftButton.Content = leftButtonText.ToUpper();
            _rightButton.Content = rightButtonText.ToUpper();

            _leftButtonClick = leftButtonClick;
            _rightButtonClick = rightButtonClick;
            _discard = discard;
            
            Visibility = Visibility.Visible;
        }

        void container_MouseDown(object sender, MouseButtonEventArgs args)
        {
            // Presses inside the content are left alone. A press outside it, on the surrounding
            // container, is marked handled so later handlers ignore it, runs discard and hides the
            // dialog.
            if(!_content.IsRelativePointInside(args.GetPosition(_content)))
            {
                args.Handled = true;
                
                if(_discard != null)
                    _discard();
                
                hide();
            }
        }
        
        void container_TouchDown(object sender, TouchEventArgs args)
        {
	        // Touch counterpart of container_MouseDown, with the same outside test and outcome.
	        if(!_content.IsRelativePointInside(args.GetTouchPoint(_content)))
	        {
		        args.Handled = true;
		        
		        if(_discard != null)
			        _discard();
		        
		        hide();
	        }
        }

		private void onLeftButtonClick(object sender, RoutedEventArgs args)
		{
			if(_leftButtonClick != null)
				_leftButtonClick();

            hide();
		}

		private void onRightButtonClick(object sender, RoutedEventArgs args)
		{
			if(_rightButtonClick != null)
				_rightButtonClick();

            hide();
		}
		
		private void hide()
		{
            Visibility = Visibility.Collapsed;
		}
    }
}

using GALLANIX.MVVM;
using GALLANIX.UI.UserControls;
using Noesis;
using Xunit;
using Zenject;
using Button = Noesis.Button;
using Point = Noesis.Point;

namespace TELTALIA.Tests
{
    /// <summary>The option dialog of the root XAML (UIBindingInstaller's presenter), used through its control.</summary>
    public class DialogTests : TestEnvironment
    {
        /// <summary>
        /// The container holds the GUI that AddGui adds over the composition.
        /// </summary>
        private readonly DiContainer _container;

        public DialogTests()
        {
            _container = Compose(true);
            AddGui(_container);
        }

        [Fact]
        public void OptionDialogRunsTheChosenButtonOrDiscardsOnAClickBesideIt()
        {
            var dialog = _container.Resolve<IOptionDialogPresenter>();
            var box = (DialogBox)dialog;
            string chosen = null;
            dialog.Show("Delete", "Sure?", "Yes", "No", () => chosen = "left", () => chosen = "right", () => chosen = "discard");
            // The button labels are shown in capitals: "Yes" is shown as "YES".
            Assert.Equal("YES", Find<Button>(box, "LeftButton").Content);
            Find<Button>(box, "RightButton").PerformClick();
            Assert.Equal("right", chosen);
            Assert.Equal(Visibility.Collapsed, box.Visibility);

            // The dialog is shown again after it collapsed, with the same three callbacks.
            dialog.Show("Delete", "Sure?", "Yes", "No", () => chosen = "left", () => chosen = "right", () => chosen = "discard");
            // A mouse down on the Container at (700, 100), away from both buttons, runs the
            // discard callback and not a button's.
            Find<UIElement>(box, "Container").RaiseEvent(new MouseButtonEventArgs(UIElement.MouseDownEvent, new Point(700, 100)));
            Assert.Equal("discard", chosen);
            Assert.Equal(Visibility.Collapsed, box.Visibility);
        }
    }
}

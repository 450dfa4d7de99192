/*
 * Settings for a progress dialog: its title and whether it shows a cancel button.
 */
namespace GALLANIX.MVVM
{
    public class ProgresPresenterOptions
    {
        public string Title { get; set; }
        public bool CanBeCanceled { get; set; }
    }
}

// Stand-in for NoesisGUI's application framework (not available here): the application-wide resources
// that FindResource and {StaticResource} fall back to.
namespace NoesisApp
{
    public class Application
    {
        public static Application Current { get; set; } = new Application();
        public Noesis.ResourceDictionary Resources { get; set; } = new Noesis.ResourceDictionary();
    }
}

// Stand-in for NoesisGUI (the UI library is not available here): value converters (no data binding calls them here).
namespace Noesis
{
    public interface IValueConverter { }
}

// Stand-in for Zenject (DI framework not available here): the installer base typed by the derived installer.
namespace Zenject
{
    public class MonoInstaller<TDerived> : MonoInstaller
        where TDerived : MonoInstaller<TDerived>
    {
    }
}

using Zenject;

namespace TELTALIA
{
    /// <summary>
    /// Binds the application, the user's settings and the logger, which the other installers and the views resolve,
    /// and hands the container to the views (they resolve through ServiceLocator). Runs before the other installers.
    /// </summary>
    public class ApplicationBindingInstaller : MonoInstaller
    {
        public string ApplicationVersion = "1.0.0";
        public int BundleVersion = 1;
        public bool IsMobileVersion;

        public override void InstallBindings()
        {
            Container.Bind<IHCVApplication>().FromInstance(new TELTALIAApplication(ApplicationVersion, BundleVersion, IsMobileVersion));
            Container.Bind<IUSerSettings>().To<XMLUserSettings>().AsSingle();
            Container.Bind<GALLANIX.Logging.ILogger>().To<UnityLogger>().AsSingle();
            ServiceLocator.Instance.Container = Container;
        }
    }
}

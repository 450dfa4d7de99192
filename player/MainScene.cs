using TELTALIA;
using UnityEngine;
using UnityEngine.PlayerLoop;
using Zenject;

namespace UnityPlayer
{
    /// <summary>
    /// Builds in code what the app's main scene holds: the CREATOR objects (CreatorBoard), the SceneContext with the
    /// application and data installers, and the GUI object with the NoesisView showing the root XAML, its installer,
    /// the drag and drop manager and the start of the app. As Zenject's SceneContext does on Awake, the installers
    /// run (in this order, on one container) before the other scripts awake; ApplicationStart then starts in the first frame.
    /// </summary>
    public static class MainScene
    {
        public const string RootXaml = "Assets/Manager/Views/Root.xaml";

        /// <summary>Builds the scene; Awake has run for its scripts. Returns the NoesisView.</summary>
        public static NoesisView Build(bool mobileVersion)
        {
            Runner.BeginLoad();
            CreatorBoard.Build(mobileVersion);
            GameObject context = new GameObject("SceneContext");
            ApplicationBindingInstaller application = context.AddComponent<ApplicationBindingInstaller>();
            application.IsMobileVersion = mobileVersion;
            GameObject gui = new GameObject("NoesisGUI");
            NoesisView view = gui.AddComponent<NoesisView>();
            view.XamlPath = RootXaml;
            DiContainer container = new DiContainer();
            foreach (MonoInstaller installer in new MonoInstaller[] { application, context.AddComponent<DataAccessBindingInstaller>(), gui.AddComponent<UIBindingInstaller>() })
            {
                installer.Container = container;
                installer.InstallBindings();
            }
            gui.AddComponent<DragDropManager>();
            gui.AddComponent<ApplicationStart>();
            Runner.EndLoad();
            return view;
        }
    }
}

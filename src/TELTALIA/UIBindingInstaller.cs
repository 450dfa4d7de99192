/*
 * Registers Zenject bindings for UI services, many of them backed by named elements found in the
 * NoesisView content on the same GameObject. The file dialog and video player elements are looked
 * up once, at install time. Bindings built with FromMethod defer their element lookup and service
 * resolution until they are first requested. The application object is resolved at the start, so
 * it must already be bound in the container when InstallBindings runs.
 */
using System.Xml.Serialization;

using UnityEngine;

using Zenject;

using Noesis;
using GALLANIX.UI.UserControls;

namespace TELTALIA
{
    public class UIBindingInstaller : MonoInstaller<UIBindingInstaller>
    {
        public override void InstallBindings()
        {
            // Resolved eagerly because TemporaryFolderPath is read immediately for the video
            // picker below, unlike the deferred resolutions inside the FromMethod lambdas.
            var app = Container.Resolve<IHCVApplication>();
            var panel = GetComponent<NoesisView>();
            // The as casts yield null if an element is missing or has another type, and the
            // pickers and presenter would then receive null.
            var fileDialog = panel.Content.FindName("FileDialog") as GALLANIX.UI.UserControls.OpenFileDialog;
            var videoPlayer = panel.Content.FindName("FullScreenVideoPlayer") as GALLANIX.Unity.FullScreenVideoPlayer;

            Container
                .Bind<CreatorControl>()
                .FromInstance(CreatorControl.Instance);
            
            Container
                .Bind<NoesisView>()
                .FromInstance(GetComponent<NoesisView>());
                
            // AsSingle builds one presenter on first resolve and reuses it; IsMobileVersion is
            // read at that moment.
            Container
                .Bind<GALLANIX.MVVM.IVideoPresenter>()
                .FromMethod(context => new GALLANIX.MVVM.VideoPresenter(videoPlayer, context.Container.Resolve<IHCVApplication>().IsMobileVersion))
                .AsSingle();
            
            Container
                .Bind<ICreatorPresenter>()
                .FromMethod(context => 
                { 
                    // The assignment stores a fresh NoesisView lookup in the captured panel
                    // variable, which the other lambdas share, before passing it on.
                    return new CreatorPresenter(panel = GetComponent<NoesisView>(), CreatorControl.Instance,
                                                   context.Container.Resolve<IUSerSettings>(),
                                                   context.Container.Resolve<GALLANIX.Localization.Localizator>(),
                                                   context.Container.Resolve<IHCVApplication>(),
                                                   context.Container.Resolve<DataAccess.SynchronizedUserSettings>());
                })
                .AsSingle();
            Container
                .Bind<GALLANIX.MVVM.IImagePicker>()
                .FromMethod(context =>
                {
                    // AsTransient gives each resolve a new picker, and every such picker shares
                    // the one file dialog element.
                    return new GALLANIX.MVVM.Unity.ImagePicker(fileDialog, context.Container.Resolve<GALLANIX.Logging.ILogger>(), context.Container.Resolve<IHCVApplication>().TemporaryFolderPath);
                })
                .AsTransient();
            // The element is cast to the presenter interface, so a missing element, or one that
            // does not implement it, binds null.
            Container
                .Bind<GALLANIX.MVVM.IOptionDialogPresenter>()
                .FromInstance((panel.Content.FindName("DialogBox") as GALLANIX.UI.UserControls.DialogBox) as GALLANIX.MVVM.IOptionDialogPresenter);
            Container
                .Bind<GALLANIX.MVVM.IImagePresenter>()
                .FromInstance((panel.Content.FindName("ImageView") as GALLANIX.UI.UserControls.ImageView) as GALLANIX.MVVM.IImagePresenter);
                
            // The WindowContainer element is wrapped at install time rather than on first resolve.
            Container
                .Bind<IWindowContentPresenter>()
                .FromInstance(new WindowContentPresenter(panel.Content.FindName("WindowContainer") as ContentControl) as IWindowContentPresenter);
                
            // Built at install time with the temporary folder read from the eagerly resolved
            // application.
            Container
                .Bind<GALLANIX.MVVM.IVideoPicker>()
                .FromInstance(new GALLANIX.MVVM.Unity.VideoPicker(fileDialog, app.TemporaryFolderPath) as GALLANIX.MVVM.IVideoPicker);
                
            Container
                .Bind<GALLANIX.MVVM.IWarningDialogPresenter>()
                .FromMethod( context => {
                        // No scope is set, so this lambda may run on each resolve, setting
                        // Localizator again on the same dialog element.
                        WarningDialog dialog;
                        dialog = panel.Content.FindName("WarningDialog") as WarningDialog;
                        dialog.Localizator = context.Container.Resolve<GALLANIX.Localization.Localizator>();
                        return dialog as GALLANIX.MVVM.IWarningDialogPresenter;
                });
            Container
			    .Bind<GALLANIX.MVVM.IProgressPresenter>()
			    .FromMethod(context =>
                {
				    ProgressDialog dialog;
				    dialog = panel.Content.FindName("ProgressDialog") as ProgressDialog;
				    dialog.Localizator = context.Container.Resolve<GALLANIX.Localization.Localizator>();
				    return dialog as GALLANIX.MVVM.IProgressPresenter;
                });
            Container
                .Bind<GALLANIX.MVVM.ITextInputDialogPresenter>()
                .FromMethod(context =>
                {
                    TextInputDialog dialog;
                    dialog = panel.Content.FindName("TextInputDialog") as TextInputDialog;
                    dialog.Localizator = context.Container.Resolve<GALLANIX.Localization.Localizator>();
                    return dialog as GALLANIX.MVVM.ITextInputDialogPresenter;
                });
            // This binding lets the container construct the concrete type and inject its
            // constructor dependencies, sharing one instance.
            Container
                .Bind<GALLANIX.MVVM.IPdfPresenter>()
                .To<GALLANIX.MVVM.Unity.PdfPresenter>()
                .AsSingle();
            // ModalContainer must be a Noesis Grid; otherwise the presenter is built with null.
            Container
                .Bind<GALLANIX.MVVM.IModalViewPresenter>()
                .FromInstance(new GALLANIX.MVVM.ModalViewPresenter(panel.Content.FindName("ModalContainer") as Noesis.Grid) as GALLANIX.MVVM.IModalViewPresenter);
		}
    }
}

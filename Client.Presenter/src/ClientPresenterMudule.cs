/*
 * Registers this module's presenters, view models and services in the Unity container when Prism
 * initializes the module. Each uses ContainerControlledLifetimeManager, so every resolve returns
 * the same shared instance. Registrations are only recorded here; no instance is built until
 * something resolves it.
 */
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewInterface;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Client.Presenter
{
    public class ClientPresenterMudule : IModule
    {
        private readonly IUnityContainer _container;

        public IRegionManager RegionManager { get; set; }

        public ClientPresenterMudule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            _container.RegisterType<IFilePresenter, FilePresenter>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICoursewarePresenter, CoursewarePresenter>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IPresenterService, PresenterService>(new ContainerControlledLifetimeManager());
            // Each finalizer gets its own name because a second unnamed IFinalizer registration
            // would replace the first. The distinct names let both CatchedFileRecorder and
            // P2PServiceFinalizer be registered side by side.
            _container.RegisterType<IFinalizer, CatchedFileRecorder>("CatchedFileRecorder",
                new ContainerControlledLifetimeManager());
            _container.RegisterType<IFinalizer, P2PServiceFinalizer>("P2PServiceFinalizer",
                new ContainerControlledLifetimeManager());

            _container.RegisterType<IFilePresenterViewModel, FilePresenterViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICoursewarePresenterViewModel, CoursewarePresenterViewModel>(new ContainerControlledLifetimeManager());

            _container.RegisterType<ICurrentP2PResourceManager, CurrentP2PResourceManager>(new ContainerControlledLifetimeManager());
        }
    }
}

/*
 * A Prism module that maps the abstract ShellViewModel to MoocShellViewModel in the Unity
 * container, so resolving MoocShell, whose constructor takes a ShellViewModel, yields the Mooc
 * variant.
 */
using Client.Agent.CYSARIO;
using Client.BehaviorReporter;
using Client.Infrastructure;
using Client.Infrastructure.Utilities;
using Client.Infrastructure.ViewModelInterface;
using Client.Presenter;
using Client.Service;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Unity.Lifetime;
using System.ComponentModel.Composition;
using System.Windows;


namespace Client.MoocApp
{
    public class BootStrapperModule : IModule
    {
        #region Private Members

        private readonly IUnityContainer _container;

        #endregion

        #region Constructors

        public BootStrapperModule(IUnityContainer container)
        {
            _container = container;
        }

        #endregion

        #region Implementation of IModule

        public void Initialize()
        {
            // The container-controlled lifetime makes it a singleton, so the shell's DataContext
            // and every other resolve of ShellViewModel share one instance.
            _container.RegisterType<ShellViewModel, MoocShellViewModel>(new ContainerControlledLifetimeManager());
        }

        #endregion
    }
}

// Stands in for Prism 4: Microsoft.Practices.Prism.UnityExtensions (the ServiceLocator adapter over Unity).
using System;
using System.Collections.Generic;
using CommonServiceLocator;
using Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    /// <summary>
    /// ServiceLocator over the container: GetInstance(type, key) resolves the registration of that name (null for the
    /// unnamed one); GetAllInstances(type) resolves the named registrations, as Unity's ResolveAll does.
    /// </summary>
    internal sealed class UnityServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly IUnityContainer _container;

        public UnityServiceLocatorAdapter(IUnityContainer container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return _container.Resolve(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _container.ResolveAll(serviceType);
        }
    }
}

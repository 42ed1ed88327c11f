/*
 * A Prism module whose Initialize does no work; its constructor only stores the IRegionManager it
 * is given.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;

namespace Client.MoocApp
{
    public class MainModule : IModule
    {
        #region Private Members

        private readonly IRegionManager _regionManager;

        #endregion

        #region IModule Members

        public void Initialize()
        {
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Tells MEF which constructor to call when it composes this module.
        /// </summary>
        [ImportingConstructor]
        public MainModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        #endregion
    }
}

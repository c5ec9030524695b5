// Replacement for Prism 4.1's Microsoft.Practices.Prism.MefExtensions.MefServiceLocatorAdapter: the
// service locator over the MEF container, built on the served CommonServiceLocator 2.0.5.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using CommonServiceLocator;

namespace Microsoft.Practices.Prism.MefExtensions
{
    public class MefServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly CompositionContainer compositionContainer;

        public MefServiceLocatorAdapter(CompositionContainer compositionContainer)
        {
            this.compositionContainer = compositionContainer;
        }

        /// <summary>
        /// The one export of the contract: the key when given (e.g. a view's export name, for any
        /// type when the service type is object), else the service type's contract.
        /// </summary>
        protected override object DoGetInstance(Type serviceType, string key)
        {
            var exports = this.compositionContainer.GetExports(serviceType, null, key).ToList();
            if (exports.Count == 0)
            {
                throw new ActivationException(string.Format("No export of {0} under the contract '{1}' was found.", serviceType, key ?? serviceType.FullName));
            }

            return exports.Single().Value;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return this.compositionContainer.GetExports(serviceType, null, null).Select(export => export.Value).ToList();
        }
    }
}

// Replacement for Agatha.Common's ClientConfiguration (Agatha is served by no registry):
// registers the client's dispatchers, the response cache and the request processor that
// requests go to in the container, and makes that container IoC.Container.
using System;
using System.Configuration;
using System.Reflection;
using Agatha.Common.Caching;
using Agatha.Common.InversionOfControl;

namespace Agatha.Common
{
    public class ClientConfiguration
    {
        /// <summary>
        /// The appSettings key naming the request processor type ("Namespace.Type, Assembly").
        /// </summary>
        public const string RequestProcessorSettingKey = "RequestProcessor";

        private readonly IContainer _container;

        // Requests and responses are handed over in-process, so nothing is serialised and the
        // assembly's types need no registering.
        private readonly Assembly _requestsAndResponsesAssembly;

        public ClientConfiguration(Assembly requestsAndResponsesAssembly, IContainer container)
        {
            _requestsAndResponsesAssembly = requestsAndResponsesAssembly;
            _container = container;
            RequestDispatcherImplementation = typeof(RequestDispatcher);
            AsyncRequestDispatcherImplementation = typeof(AsyncRequestDispatcher);
        }

        public Type RequestDispatcherImplementation { get; set; }

        public Type AsyncRequestDispatcherImplementation { get; set; }

        /// <summary>
        /// Registers IRequestDispatcher and IAsyncRequestDispatcher (transient), ICacheManager
        /// (one for the process) and IRequestProcessor, the type named by the
        /// "RequestProcessor" appSetting (one for the process).
        /// </summary>
        public void Initialize()
        {
            string processorTypeName = ConfigurationManager.AppSettings[RequestProcessorSettingKey];
            if (string.IsNullOrEmpty(processorTypeName))
            {
                throw new ConfigurationErrorsException(string.Format("The appSetting \"{0}\" naming the request processor type is missing.", RequestProcessorSettingKey));
            }
            Type processorType = Type.GetType(processorTypeName, true);

            IoC.Container = _container;

            _container.Register(typeof(IRequestProcessor), processorType, Lifestyle.Singleton);
            _container.Register(typeof(ICacheManager), typeof(CacheManager), Lifestyle.Singleton);
            _container.Register(typeof(IRequestDispatcher), RequestDispatcherImplementation, Lifestyle.Transient);
            _container.Register(typeof(IAsyncRequestDispatcher), AsyncRequestDispatcherImplementation, Lifestyle.Transient);
        }
    }
}

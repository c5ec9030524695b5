/*
 * Sends client requests to the server through Agatha request dispatchers and turns failures into
 * error events for the user. Each request is first stamped with the current user, workstation and
 * site context. A static constructor builds one intercepted Windsor container and one Agatha
 * client configuration, and every instance shares them. Blocking and callback dispatches publish
 * busy begin and end events around foreground work. Background dispatches run without busy events,
 * and a shared flag shuts them off once a client version mismatch has been reported. Server
 * exceptions are mapped by kind and type name into titled, length-capped messages on the event
 * aggregator.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    using Agatha.Castle;
    using Agatha.Common;
    using Agatha.Common.Caching;
    using Castle.MicroKernel.Registration;
    using Castle.Windsor;
    using Microsoft.Practices.Prism.Events;
    using System;
    using System.ComponentModel.Composition;
    using System.Text;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.RequestDispatcher;
    using SyvaVan.Common.Exceptions;
    using SyvaVan.Common.Requests;
    using SyvaVan.Common.Responses;

    /// <summary>
    /// Exported under both the callback-based and the blocking interface, so consumers of either
    /// contract receive this class through composition.
    /// </summary>
    [Export(typeof(IDispatcherService))]
    [Export(typeof(ISyncDispatcherService))]
    public sealed class DispatcherService : IDispatcherService, ISyncDispatcherService
    {
        /// <summary>
        /// Cap on database-error detail text applied through SetMessage; a 450-character detail
        /// keeps only its first 300 characters.
        /// </summary>
        private const int StandardMessageLength = 300;
        /// <summary>
        /// Cap applied to the message of errors that match no known exception type, in the final
        /// else branch.
        /// </summary>
        private const int BusinessMessageLength = 500;

        /// <summary>
        /// Runs once before the type is first used, so every instance shares the container and
        /// configuration built here; if it throws, the type cannot be used at all.
        /// </summary>
        static DispatcherService()
        {
            WindsorContainer container = new WindsorContainer();

            // Register the container interceptor
            container.Register(
                Component
                    .For<ContainerInterceptor>()
                    .LifeStyle.Transient
                );

            // The container that is kept comes from this factory and is wrapped with
            // ContainerInterceptor, so later Resolve and Release calls on _container go through
            // that interceptor.
            container.Register(
                Component
                    .For<IWindsorContainer>()
                    .UsingFactoryMethod(() => new WindsorContainer())
                    .Interceptors<ContainerInterceptor>()
                );

            // The outer container exists only to produce this proxied container.
            _container = container.Resolve<IWindsorContainer>();

            // Agatha is given the assembly containing CustomRequest and the intercepted container,
            // with the custom synchronous and asynchronous dispatcher types in place of its
            // defaults.
            _configuration
                = new ClientConfiguration(
                    typeof(CustomRequest).Assembly,
                    new Container(_container))
                {
                    RequestDispatcherImplementation = typeof(CustomRequestDispatcher),
                    AsyncRequestDispatcherImplementation = typeof(CustomAsyncRequestDispatcher)
                };

            // Must come after the property assignments above so the custom dispatcher types are
            // the ones it registers.
            _configuration.Initialize();
        }

        public void Invalidate(string cacheName)
        {
            ICacheManager cacheManager = _container.Resolve<ICacheManager>();
            cacheManager.Clear(cacheName);
        }

        /// <summary>
        /// Blocking dispatch. Busy end is published when the call returns; if dispatcher.Get
        /// throws, busy end is published and the exception propagates after the dispatcher is
        /// released.
        /// </summary>
        public TResponse DispatchRequest<TRequest, TResponse>(TRequest request)
            where TRequest : CustomRequest
            where TResponse : CustomResponse
        {
            // Busy begin is published first, so every exit path below has to publish the matching
            // busy end.
            EventAggregator.GetEvent<BusyProcessBeginEvent>().Publish("");

            IRequestDispatcher dispatcher = _container.Resolve<IRequestDispatcher>();

            try
            {
                TResponse response;
                try
                {
                    // Stamping sits inside the try so that a failure while reading authorization
                    // data still publishes busy end.
                    SetRequestContext(request, false);

                    response = dispatcher.Get<TResponse>(request);
                }
                catch
                {
                    EventAggregator.GetEvent<BusyProcessEndEvent>().Publish("");
                    throw;
                }

                EventAggregator.GetEvent<BusyProcessEndEvent>().Publish("");

                // A server-side fault arrives inside the response rather than as a thrown
                // exception. The error event is raised, but the response is still returned, so
                // callers must check ExceptionType themselves.
                if (response.ExceptionType != ExceptionType.None)
                {
                    ThrowErrorEvent(response.ExceptionType, response.Exception);
                }

                return response;
            }
            finally
            {
                // The resolved dispatcher goes back to the container whether the call succeeded or
                // threw.
                _container.Release(dispatcher);
            }
        }

        public void DispatchRequest<TRequest, TResponse>(TRequest request, Action<TResponse> callback)
            where TRequest : CustomRequest
            where TResponse : CustomResponse
        {
            DispatchRequest<TRequest, TResponse>(request, false, callback, null);
        }

        public void DispatchRequest<TRequest, TResponse>(bool isBackgroundTask, TRequest request, Action<TResponse> callback)
            where TRequest : CustomRequest
            where TResponse : CustomResponse
        {
            DispatchRequest<TRequest, TResponse>(request, isBackgroundTask, callback, null);
        }

        /// <summary>
        /// The failure callback is only used for foreground requests; the background error branch
        /// never calls it.
        /// </summary>
        public void DispatchRequest<TRequest, TResponse>(bool isBackgroundTask, TRequest request, Action<TResponse> callback, Action failureCallback)
            where TRequest : CustomRequest
            where TResponse : CustomResponse
        {
            DispatchRequest(request, isBackgroundTask, callback, failureCallback);
        }

        /// <summary>
        /// Shared body of the callback overloads. Foreground requests keep the busy state until a
        /// response or an error arrives. Background requests publish nothing and are dropped, with
        /// no callback at all, while _stopBackgroundMessages is set.
        /// </summary>
        private void DispatchRequest<TRequest, TResponse>(TRequest request, bool background, Action<TResponse> callback, Action failureCallback)
            where TRequest : CustomRequest
            where TResponse : CustomResponse
        {
            if (!background)
            {
                EventAggregator.GetEvent<BusyProcessBeginEvent>().Publish("");
            }
            else
            {
                if (_stopBackgroundMessages)
                {
                    return;
                }
            }

            IAsyncRequestDispatcher dispatcher = _container.Resolve<IAsyncRequestDispatcher>();

            try
            {
                // The background flag travels to the server as ContextBackgroundSearch.
                SetRequestContext(request, background);

                dispatcher.Add(request);

                dispatcher.ProcessRequests(
                    responses =>
                    {
                        TResponse response = responses.Get<TResponse>();

                        // The lookup site override is cleared once a response arrives, so later
                        // requests fall back to StockAreaLocationId in SetRequestContext.
                        AuthorizationService.LookupStockAreaLocationId = null;

                        callback(response);

                        if (!background)
                        {
                            EventAggregator.GetEvent<BusyProcessEndEvent>().Publish("");
                            // A successful foreground response turns background dispatch back on
                            // after a version error stopped it.
                            _stopBackgroundMessages = false;
                        }
                    },
                    (exceptionInfo, exceptionType) =>
                    {
                        if (background)
                        {
                            // Background failures stay silent except for a version mismatch, which
                            // is reported once and then blocks further background requests; three
                            // background requests failing this way produce a single error event.
                            if (exceptionInfo.Type == typeof(InvalidVersionContextException).ToString()
                                && !_stopBackgroundMessages)
                            {
                                ThrowErrorEvent(exceptionType, exceptionInfo);
                                _stopBackgroundMessages = true;
                            }
                        }
                        else
                        {
                            EventAggregator.GetEvent<BusyProcessEndEvent>().Publish("");

                            // Each foreground error takes exactly one route, in this order: a
                            // database-update login error raises the login event, otherwise the
                            // caller's failure callback runs, otherwise the generic error event is
                            // raised.
                            if (exceptionInfo.Type == typeof(DatabaseUpdateLoginException).ToString())
                            {
                                EventAggregator.GetEvent<LogInDatabaseUpdateEvent>().Publish(true);
                            }
                            else if (failureCallback != null)
                            {
                                failureCallback();
                            }
                            else
                            {
                                ThrowErrorEvent(exceptionType, exceptionInfo);
                            }
                        }
                    });
            }
            finally
            {
                _container.Release(dispatcher);
            }
        }

        /// <summary>
        /// Fire-and-forget send with no busy events and no response. Any exception from stamping or
        /// sending is published as an error event and swallowed, so the caller never sees it.
        /// </summary>
        public void DispatchRequestOneWay<TRequest>(TRequest request)
            where TRequest : OneWayCustomRequest
        {
            IRequestDispatcher dispatcher = _container.Resolve<IRequestDispatcher>();

            try
            {
                SetOneWayRequestContext(request);

                dispatcher.Send(request);

                return;
            }
            catch (Exception ex)
            {
                ThrowErrorEvent("One Way Request Exception", ex.Message, ex.ToString());
            }
            finally
            {
                _container.Release(dispatcher);
            }
        }

        /// <summary>
        /// Copies the session identity onto the request; a lookup site set on the authorization
        /// service takes precedence over the normal stock site.
        /// </summary>
        private void SetRequestContext<TRequest>(TRequest request, bool isBackground) where TRequest : CustomRequest
        {
            request.ContextWorkstationName = AuthorizationService.WorkstationName;
            request.ContextLoginUsername = AuthorizationService.LoginUsername;
            request.ContextOperatorUsername = AuthorizationService.OperatorUsername;
            request.ContextTheatreUsername = AuthorizationService.TheatreUsername;
            request.ContextLicenceId = AuthorizationService.LicenceId;
            request.ContextStockSiteId = AuthorizationService.LookupStockAreaLocationId ?? AuthorizationService.StockAreaLocationId;
            request.ContextVersion = AuthorizationService.ClientVersion;
            request.ContextBackgroundSearch = isBackground;
        }

        /// <summary>
        /// Same stamping as SetRequestContext, except that the client version and the background
        /// flag are not set.
        /// </summary>
        private void SetOneWayRequestContext<TRequest>(TRequest request) where TRequest : OneWayCustomRequest
        {
            request.ContextWorkstationName = AuthorizationService.WorkstationName;
            request.ContextLoginUsername = AuthorizationService.LoginUsername;
            request.ContextOperatorUsername = AuthorizationService.OperatorUsername;
            request.ContextTheatreUsername = AuthorizationService.TheatreUsername;
            request.ContextLicenceId = AuthorizationService.LicenceId;
            request.ContextStockSiteId = AuthorizationService.LookupStockAreaLocationId ?? AuthorizationService.StockAreaLocationId;
        }

        /// <summary>
        /// Every error path ends here in a single ShowRequestResponseErrorEvent; versionError is
        /// true only from the invalid-client-version branch.
        /// </summary>
        private void ThrowErrorEvent(string type, string exception, string fullErrorMessage, bool versionError = false)
        {
            EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
            {
                Title = type,
                Content = exception,
                FullMessage = fullErrorMessage,
                VersionError = versionError
            });
        }

        /// <summary>
        /// Security, Processing and EarlierFailed errors show the server message unchanged, with
        /// the fault code appended to the title. For example, Processing with FaultCode 17 gives
        /// the title "Processing Error 17". Business and unrecognised kinds are matched on the
        /// exception's type name string, and the first match wins.
        /// </summary>
        private void ThrowErrorEvent(ExceptionType type, ExceptionInfo exception)
        {
            // The full exception text is kept for the details view, however much the short message
            // is truncated.
            string fullMessage = exception.ToString();
            StringBuilder message = new StringBuilder();

            switch (type)
            {
                case ExceptionType.Security:
                    ThrowErrorEvent("Security Error", exception.Message, fullMessage);
                    break;
                case ExceptionType.Processing:
                    ThrowErrorEvent("Processing Error " + exception.FaultCode, exception.Message, fullMessage);
                    break;
                case ExceptionType.EarlierFailed:
                    ThrowErrorEvent("Earlier Request Failed Error " + exception.FaultCode, exception.Message, fullMessage);
                    break;
                case ExceptionType.Business:
                default:

                    if (exception.Type == "NHibernate.StaleObjectStateException")
                    {
                        message.AppendLine("The data has been updated by another operator.");
                        message.AppendLine("Please try to apply your data changes again.");
                        message.AppendLine();
                        message.AppendLine("This will probably require closing the current window");
                        message.Append("and opening it with the most recent data available.");

                        ThrowErrorEvent("Error " + exception.FaultCode, message.ToString(), fullMessage);
                    }
                    else if (exception.Type == typeof(System.ServiceModel.EndpointNotFoundException).ToString())
                    {
                        // {0} is repeated three times, so three line breaks follow the first
                        // sentence.
                        message.AppendFormat("The data server is not available to process your request at this time.{0}{0}{0}", Environment.NewLine);
                        message.AppendLine("Please ensure this computer is connected to an active network and");
                        message.Append("the CSSD Data Server is currently active.");

                        ThrowErrorEvent("Server Not Available " + exception.FaultCode, message.ToString(), fullMessage);
                    }
                    else if (exception.Type == typeof(LoginAttemptFailedException).ToString())
                    {
                        ThrowErrorEvent("Login Failed", exception.Message, fullMessage);
                    }
                    else if (exception.Type == typeof(InvalidVersionContextException).ToString())
                    {
                        ThrowErrorEvent("Invalid Client Version", exception.Message, fullMessage, true);
                    }
                    else if (exception.Type.Contains("NHibernate.Exceptions") || exception.Message.Contains("NHibernate.Exceptions"))
                    {
                        if (exception.Message.Contains("System.Data.SqlClient.SqlException: Execution Timeout Expired"))
                        {
                            // The explanation is prepended before truncation, so the 300-character
                            // cap covers it as well: about 105 characters plus a newline, which
                            // leaves roughly 190 for the server text.
                            var errorMessage = String.Format("The database timeout period elapsed prior to completion of the operation or the server is not responding.{0}{1}", Environment.NewLine, exception.Message);

                            message.AppendFormat("There has been a connection error with the data server.{0}{0}", Environment.NewLine);
                            message.AppendFormat("Please try again but if the problem persists please contact your support department.{0}{0}", Environment.NewLine);
                            message.AppendLine("Details:");
                            message.Append(SetMessage(errorMessage, StandardMessageLength));

                            ThrowErrorEvent("Database Connection Error " + exception.FaultCode, message.ToString(), fullMessage);
                        }
                        else
                        {
                            message.AppendFormat("There has been a connection error with the data server.{0}{0}", Environment.NewLine);
                            message.AppendFormat("Please try again but if the problem persists please contact your support department.{0}{0}", Environment.NewLine);
                            message.AppendLine("Details:");
                            message.Append(SetMessage(exception.Message, StandardMessageLength));

                            ThrowErrorEvent("Database Connection Error " + exception.FaultCode, message.ToString(), fullMessage);
                        }
                    }
                    else
                    {
                        string messageText = SetMessage(exception.Message, BusinessMessageLength);
                        ThrowErrorEvent("Error " + exception.FaultCode, messageText, fullMessage);
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeps the start of the string; for example, 520 characters with a 500 cap gives the
        /// first 500, and shorter strings come back unchanged.
        /// </summary>
        private string SetMessage(string message, int maxLength)
        {
            if (message.Length > maxLength)
            {
                return message.Substring(0, maxLength);
            }

            return message;
        }

        /// <summary>
        /// MEF fills these imports after construction, so they are only read at dispatch time and
        /// never in the static constructor.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        [Import]
        public IAuthorizationService AuthorizationService { get; set; }

        /// <summary>
        /// Static, so one container, one configuration and one stop flag are shared by every
        /// instance and every thread.
        /// </summary>
        private static IWindsorContainer _container;
        private static ClientConfiguration _configuration;
        /// <summary>
        /// Set after the first reported background version error, and cleared only by a successful
        /// foreground response.
        /// </summary>
        private static bool _stopBackgroundMessages = false;
    }
}

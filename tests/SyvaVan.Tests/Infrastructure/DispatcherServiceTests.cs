/*
 * Composes DispatcherService and AuthorizationService in a MEF container that shares a test-owned
 * EventAggregator, sends requests through the dispatcher, and reads what StandInServer received
 * and which events were raised. The tests cover the context stamped on each request, the busy
 * begin and end events around blocking calls, a lookup site used for one request only, and how
 * failure answers become ShowRequestResponseErrorEvent messages or callbacks. They also cover the
 * stop after a background version failure and the cache region for site settings. A subscription
 * made in the constructor collects every error message in _errors, in the order raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Agatha.Common;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Exceptions;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Infrastructure
{
    /// <summary>
    /// Requests sent through the real DispatcherService, its Agatha dispatchers and the server
    /// stand-in, composed by MEF as the program composes them.
    /// </summary>
    public sealed class DispatcherServiceTests : IDisposable
    {
        private readonly IDispatcherService _dispatcher;
        private readonly IAuthorizationService _authorization;
        private readonly EventAggregator _events = new EventAggregator();
        /// <summary>
        /// Each ShowRequestResponseErrorEvent raised, kept in order; one test reads entries 0 to 3
        /// by index.
        /// </summary>
        private readonly List<ShowRequestResponseErrorEventArgs> _errors = new List<ShowRequestResponseErrorEventArgs>();

        public DispatcherServiceTests()
        {
            StandInServer.Reset();
            // Only the two services are in the catalog, and _events is added as an exported value
            // so that both import the same aggregator.
            var container = new CompositionContainer(new TypeCatalog(typeof(DispatcherService), typeof(AuthorizationService)));
            container.ComposeExportedValue<IEventAggregator>(_events);
            _dispatcher = container.GetExportedValue<IDispatcherService>();
            _authorization = container.GetExportedValue<IAuthorizationService>();
            _events.GetEvent<ShowRequestResponseErrorEvent>().Subscribe(e => _errors.Add(e));
        }

        public void Dispose()
        {
            StandInServer.Reset();
            // A completed foreground request re-enables background requests for the next test.
            _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(new GetDateTimeRequest(), r => { });
            // Reset again so the request sent just above does not stay recorded.
            StandInServer.Reset();
        }

        /// <summary>
        /// A blocking call is stamped with the machine name and client version, marked as not a
        /// background search, and raises begin followed by end.
        /// </summary>
        [Fact]
        public void SyncRequestIsStampedWithContextAndShowsBusyState()
        {
            var busy = new List<string>();
            _events.GetEvent<BusyProcessBeginEvent>().Subscribe(e => busy.Add("begin"));
            _events.GetEvent<BusyProcessEndEvent>().Subscribe(e => busy.Add("end"));

            // The overload without a callback blocks and returns the response.
            var response = _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(new GetDateTimeRequest());

            Assert.Equal(ExceptionType.None, response.ExceptionType);
            var sent = (CustomRequest)StandInServer.ReceivedRequests.Single();
            Assert.Equal(Environment.MachineName, sent.ContextWorkstationName);
            Assert.Equal(_authorization.ClientVersion, sent.ContextVersion);
            Assert.False(sent.ContextBackgroundSearch);
            Assert.Equal(new[] { "begin", "end" }, busy);
        }

        [Fact]
        public void ABlockingRequestThatThrowsStillEndsTheBusyState()
        {
            var busy = new List<string>();
            _events.GetEvent<BusyProcessBeginEvent>().Subscribe(e => busy.Add("begin"));
            _events.GetEvent<BusyProcessEndEvent>().Subscribe(e => busy.Add("end"));
            // An answer of another type than the one awaited makes the call throw.
            StandInServer.SetAnswer<GetDateTimeRequest>(new SiteSettingsResponse());

            // The throw comes from the mismatched answer set above, and the end event must still
            // follow the begin event.
            Assert.Throws<InvalidOperationException>(() => _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(new GetDateTimeRequest()));

            Assert.Equal(new[] { "begin", "end" }, busy);
        }

        /// <summary>
        /// The lookup site applies to one request and is then cleared, so the next request is
        /// stamped with the stock site again.
        /// </summary>
        [Fact]
        public void LookupSiteOverridesTheStockSiteUntilTheNextAnswer()
        {
            Guid site = Guid.NewGuid(), lookupSite = Guid.NewGuid();
            _authorization.StockAreaLocationId = site;
            _authorization.LookupStockAreaLocationId = lookupSite;
            DateTimeResponse answer = null;

            // true marks a background request, which is why ContextBackgroundSearch is true on the
            // first request sent.
            _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(true, new GetDateTimeRequest(), r => answer = r);
            // A second, foreground request shows that the override is gone.
            _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(new GetDateTimeRequest(), r => { });

            Assert.NotNull(answer);
            var sent = StandInServer.ReceivedRequests.Cast<CustomRequest>().ToList();
            Assert.Equal(lookupSite, sent[0].ContextStockSiteId);
            Assert.True(sent[0].ContextBackgroundSearch);
            Assert.Null(_authorization.LookupStockAreaLocationId);
            Assert.Equal(site, sent[1].ContextStockSiteId);
        }

        /// <summary>
        /// Four failure answers in turn, each raising one message, with the title and content
        /// depending on the exception type.
        /// </summary>
        [Fact]
        public void ForegroundFailuresAreMappedToTitledMessages()
        {
            StandInServer.SetAnswer<GetDateTimeRequest>(ExceptionType.Security, new ExceptionInfo { Message = "denied", Type = "X" });
            _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(new GetDateTimeRequest(), r => { });

            // A 620-character message with FaultCode 7 gives the title "Error 7" and content cut
            // to 500 characters.
            StandInServer.SetAnswer<GetDateTimeRequest>(ExceptionType.Business, new ExceptionInfo { Message = new string('b', 620), Type = "X", FaultCode = "7" });
            _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(new GetDateTimeRequest(), r => { });

            // A database exception type gives a title starting "Database Connection Error" and
            // content ending with "Details:" followed by 300 of the 400 characters.
            StandInServer.SetAnswer<GetDateTimeRequest>(ExceptionType.Business, new ExceptionInfo { Message = new string('d', 400), Type = "NHibernate.Exceptions.GenericADOException" });
            _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(new GetDateTimeRequest(), r => { });

            // The version exception type gives "Invalid Client Version" and sets VersionError.
            StandInServer.SetAnswer<GetDateTimeRequest>(ExceptionType.Business, new ExceptionInfo { Message = "old", Type = typeof(InvalidVersionContextException).ToString() });
            _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(new GetDateTimeRequest(), r => { });

            Assert.Equal(4, _errors.Count);
            Assert.Equal("Security Error", _errors[0].Title);
            Assert.Equal("denied", _errors[0].Content);
            Assert.Equal("Error 7", _errors[1].Title);
            Assert.Equal(500, _errors[1].Content.Length);
            Assert.StartsWith("Database Connection Error", _errors[2].Title);
            Assert.EndsWith("Details:" + Environment.NewLine + new string('d', 300), _errors[2].Content);
            Assert.Equal("Invalid Client Version", _errors[3].Title);
            Assert.True(_errors[3].VersionError);
        }

        /// <summary>
        /// A DatabaseUpdateLoginException raises LogInDatabaseUpdateEvent with true and skips the
        /// failure callback; any other failure calls the callback; neither case shows an error
        /// message.
        /// </summary>
        [Fact]
        public void FailureCallbackAndDatabaseUpdateLoginReplaceTheErrorMessage()
        {
            var databaseUpdate = false;
            var failed = false;
            _events.GetEvent<LogInDatabaseUpdateEvent>().Subscribe(e => databaseUpdate = e);

            StandInServer.SetAnswer<GetDateTimeRequest>(ExceptionType.Business, new ExceptionInfo { Message = "update", Type = typeof(DatabaseUpdateLoginException).ToString() });
            // false marks a foreground request, and the last argument is the failure callback.
            _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(false, new GetDateTimeRequest(), r => { }, () => failed = true);
            Assert.True(databaseUpdate);
            Assert.False(failed);

            StandInServer.SetAnswer<GetDateTimeRequest>(ExceptionType.Business, new ExceptionInfo { Message = "no", Type = "X" });
            _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(false, new GetDateTimeRequest(), r => { }, () => failed = true);
            Assert.True(failed);
            Assert.Empty(_errors);
        }

        /// <summary>
        /// A plain background failure shows nothing; the first version failure shows one message,
        /// and after that no further background request reaches the server.
        /// </summary>
        [Fact]
        public void BackgroundFailuresReportOnlyTheFirstVersionErrorAndThenStop()
        {
            StandInServer.SetAnswer<GetDateTimeRequest>(ExceptionType.Business, new ExceptionInfo { Message = "busy", Type = "X" });
            _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(true, new GetDateTimeRequest(), r => { });
            Assert.Empty(_errors);

            StandInServer.SetAnswer<GetDateTimeRequest>(ExceptionType.Business, new ExceptionInfo { Message = "old", Type = typeof(InvalidVersionContextException).ToString() });
            _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(true, new GetDateTimeRequest(), r => { });
            _dispatcher.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(true, new GetDateTimeRequest(), r => { });

            Assert.Single(_errors);
            // Two requests arrived, the busy failure and the first version failure; the third
            // dispatch was never sent.
            Assert.Equal(2, StandInServer.ReceivedRequests.Count);
        }

        /// <summary>
        /// Site settings answers are cached under "SiteSettingsClient", so a repeated request is
        /// served without the server until Invalidate clears that region.
        /// </summary>
        [Fact]
        public void CachedResponseIsServedUntilItsRegionIsInvalidated()
        {
            // Invalidated first so that a response cached by an earlier test is not served here.
            _dispatcher.Invalidate("SiteSettingsClient");
            _dispatcher.DispatchRequest<GetCurrentSiteSettingsRequest, SiteSettingsResponse>(new GetCurrentSiteSettingsRequest());
            _dispatcher.DispatchRequest<GetCurrentSiteSettingsRequest, SiteSettingsResponse>(new GetCurrentSiteSettingsRequest());
            Assert.Single(StandInServer.ReceivedRequests);

            _dispatcher.Invalidate("SiteSettingsClient");
            _dispatcher.DispatchRequest<GetCurrentSiteSettingsRequest, SiteSettingsResponse>(new GetCurrentSiteSettingsRequest());
            Assert.Equal(2, StandInServer.ReceivedRequests.Count);
        }

        /// <summary>
        /// A one-way request arrives as a OneWayCustomRequest, still stamped with the workstation
        /// name and stock site.
        /// </summary>
        [Fact]
        public void OneWayRequestReachesTheServerWithItsContext()
        {
            _authorization.StockAreaLocationId = Guid.NewGuid();

            _dispatcher.DispatchRequestOneWay(new SavePackItemGroupImportRequest());

            var sent = (OneWayCustomRequest)StandInServer.ReceivedRequests.Single();
            Assert.Equal(Environment.MachineName, sent.ContextWorkstationName);
            Assert.Equal(_authorization.StockAreaLocationId, sent.ContextStockSiteId);
        }
    }
}

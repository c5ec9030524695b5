/*
 * Drives the login and operator-scan view models through ClientParts with the popup and login-bar
 * regions, checking what StandInServer received and what state and events followed. The
 * constructor resets StandInServer and subscribes to the notification and request-error events, so
 * each test can assert that a refusal was silent. Dispose resets the server again so its recorded
 * requests do not carry into later tests. The module test publishes the scan and login-required
 * events and counts navigations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.Authorisation;
using SyvaVan.Client.Modules.Authorisation.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Authorisation
{
    /// <summary>
    /// The sign-in popups through their view models, the real services and the server stand-in,
    /// which never signs anyone in.
    /// </summary>
    public sealed class AuthorisationTests : IDisposable
    {
        private readonly ClientParts _parts;
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();

        private readonly List<ShowRequestResponseErrorEventArgs> _errors = new List<ShowRequestResponseErrorEventArgs>();

        public AuthorisationTests()
        {
            StandInServer.Reset();
            _parts = new ClientParts(new[] { typeof(LoginViewModel), typeof(OperatorScanViewModel) }, "PopupRegion", "LoginBarRegion");
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(e => _notices.Add(e));
            _parts.Events.GetEvent<ShowRequestResponseErrorEvent>().Subscribe(e => _errors.Add(e));
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        [Fact]
        public void TheModuleShowsTheLoginBarAndPopupAndAnswersTheScanEvents()
        {
            var loginInfo = _parts.AddView("LoginInfoView");
            var login = _parts.AddView("LoginView");
            var scan = _parts.AddView("OperatorScanView");
            var theatreScan = _parts.AddView("TheatreOperatorScanView");
            var module = new AuthorisationModule();
            // The module is created here rather than composed, so SatisfyImportsOnce fills its
            // imports from the container before Initialize uses them.
            _parts.Container.SatisfyImportsOnce(module);

            module.Initialize();
            Assert.Single(loginInfo.NavigatedTo);
            Assert.Single(login.NavigatedTo);

            // A null payload is enough: each event leads to one navigation to its popup view.
            _parts.Events.GetEvent<OperatorScanRequiredEvent>().Publish(null);
            _parts.Events.GetEvent<TheatreOperatorScanRequiredEvent>().Publish(null);
            _parts.Events.GetEvent<LogInRequiredEvent>().Publish(null);

            Assert.Single(scan.NavigatedTo);
            Assert.Single(theatreScan.NavigatedTo);
            // Two, because Initialize had already navigated to LoginView once before
            // LogInRequiredEvent was published.
            Assert.Equal(2, login.NavigatedTo.Count);
        }

        [Fact]
        public void TheLoginIsSentAndTheStandInRefusesIt()
        {
            // AddView given a view model returns it, so the test edits the same object that the
            // navigation activates.
            var login = _parts.AddView("LoginView", _parts.Get<ILoginViewModel>());
            var loggedIn = false;
            _parts.Events.GetEvent<LoggedInEvent>().Subscribe(e => loggedIn = true);
            _parts.Navigate("PopupRegion", "LoginView");
            login.Username = "nurse";
            login.Password = "secret";

            login.SaveCommand.Execute(null);

            // Single proves a save sends exactly one request, and the cast proves it is an
            // AttemptLoginRequest.
            var sent = (AttemptLoginRequest)StandInServer.ReceivedRequests.Single();
            Assert.Equal("nurse", sent.Credentials.Username);
            Assert.Equal("secret", sent.Credentials.Password);
            // The refusal leaves Authorization logged out, raises no notice or error and keeps the
            // popup in the region for another try.
            Assert.False(_parts.Authorization.IsLoggedIn);
            Assert.False(loggedIn);
            Assert.Empty(_notices);
            Assert.Empty(_errors);
            Assert.Contains(login, _parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void ALoginWithoutAPasswordIsNotSent()
        {
            var login = _parts.AddView("LoginView", _parts.Get<ILoginViewModel>());
            _parts.Navigate("PopupRegion", "LoginView");
            login.Username = "nurse";

            login.SaveCommand.Execute(null);

            // Without a password the save stops before any request is made.
            Assert.Empty(StandInServer.ReceivedRequests);
            Assert.False(_parts.Authorization.IsLoggedIn);
        }

        [Fact]
        public void TheOperatorScanIsSentAndTheUnsuccessfulAnswerLeavesThePopupOpen()
        {
            var scan = _parts.AddView("OperatorScanView", _parts.Get<IOperatorScanViewModel>());
            _parts.Navigate("PopupRegion", "OperatorScanView");
            scan.Username = "OP123";

            scan.SaveCommand.Execute(null);

            var sent = (AttemptOperatorScanRequest)StandInServer.ReceivedRequests.Single();
            Assert.Equal("OP123", sent.Credentials.Username);
            Assert.Empty(_notices);
            Assert.Empty(_errors);
            Assert.False(_parts.Authorization.IsOperatorScanned);
            // The popup stays in the region after the unsuccessful scan, so the operator can scan
            // again.
            Assert.Contains(scan, _parts.ViewsIn("PopupRegion"));
        }
    }
}

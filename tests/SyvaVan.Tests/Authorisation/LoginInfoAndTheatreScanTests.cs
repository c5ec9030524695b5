/*
 * Exercises the login bar and the theatre-operator scan popup through ClientParts, resetting
 * StandInServer before and after each test so that ReceivedRequests holds only that test's
 * traffic. The bar test publishes ModuleLoadedEvent and then switches user. The scan test gives
 * the server an answer for the site settings first, then saves a badge and checks the request and
 * that the popup stays open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.Authorisation.Services;
using SyvaVan.Client.Modules.Authorisation.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Authorisation
{
    /// <summary>
    /// The login bar and the theatre-operator scan, through their view models, the real services
    /// and the server stand-in.
    /// </summary>
    public sealed class LoginInfoAndTheatreScanTests : IDisposable
    {
        private readonly ClientParts _parts;

        public LoginInfoAndTheatreScanTests()
        {
            StandInServer.Reset();
            _parts = new ClientParts(new[] { typeof(LoginInfoViewModel), typeof(AuthorisationDataService), typeof(TheatreOperatorScanViewModel) }, "PopupRegion", "LoginBarRegion");
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        [Fact]
        public void TheLoginBarAsksForTheModuleMessageAndSwitchUserAsksForALogin()
        {
            var bar = _parts.AddView("LoginInfoView", _parts.Get<ILoginInfoViewModel>());
            var loginRequired = false;
            _parts.Events.GetEvent<LogInRequiredEvent>().Subscribe(e => loginRequired = true);
            _parts.Navigate("LoginBarRegion", "LoginInfoView");
            // Before any login, the bar reads Not Logged In.
            Assert.Equal("Not Logged In", bar.LoginInfo);

            _parts.Events.GetEvent<ModuleLoadedEvent>().Publish(ModuleEnum.Despatch);
            bar.SwitchUserCommand.Execute(null);

            // Loading Despatch sends one GetModuleRefreshRequest, and switching user sends
            // nothing; it only publishes LogInRequiredEvent.
            Assert.IsType<GetModuleRefreshRequest>(StandInServer.ReceivedRequests.Single());
            Assert.True(loginRequired);
            Assert.False(_parts.Authorization.IsLoggedIn);
        }

        [Fact]
        public void TheTheatreScanIsSentAndTheUnsuccessfulAnswerLeavesThePopupOpen()
        {
            // The site's settings (none set) are read for the title.
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse
            {
                IsSuccess = true,
                Entity = new SiteSettingsDTO { Settings = new List<SettingDTO>() }
            });
            // The answer is set before the screen is fetched and opened, so that it is in place
            // whenever the settings are read.
            var scan = _parts.AddView("TheatreOperatorScanView", _parts.Get<ITheatreOperatorScanViewModel>());
            _parts.Navigate("PopupRegion", "TheatreOperatorScanView");
            scan.Username = "THEATRE1";

            scan.SaveCommand.Execute(null);

            Assert.Equal("Scan Theatre Operator Name Badge", ((TheatreOperatorScanViewModel)scan).Title);
            // OfType skips the settings request, which is recorded as well; BackgroundScan is
            // false for a save from the popup.
            var sent = StandInServer.ReceivedRequests.OfType<AttemptTheatreOperatorScanRequest>().Single();
            Assert.Equal("THEATRE1", sent.Credentials.Username);
            Assert.False(sent.BackgroundScan);
            Assert.Contains(scan, _parts.ViewsIn("PopupRegion"));
        }
    }
}

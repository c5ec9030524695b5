/*
 * Opens screens by name in the popup region through ClientParts and checks what each sends to
 * StandInServer, what it shows and whether it can save. Open registers the view with its view
 * model, puts the data object in the region Context and navigates with the view name plus a query
 * string, so a screen reads its parameters from the query and its payload from the Context. Tests
 * that need a server reply set it with SetAnswer before opening; the database update test relies
 * on the reply given without one producing the Update Error notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.Authorisation.ViewModels;
using SyvaVan.Client.Modules.Help.ViewModels;
using SyvaVan.Client.Modules.LocateRecord.ViewModels;
using SyvaVan.Client.Modules.UserManagement.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Authorisation
{
    /// <summary>
    /// The screens other modules open by name (database update, help, locate, lock/unlock, login
    /// add, switch site), through their view models, the real services and the server stand-in.
    /// </summary>
    public sealed class NamedScreensTests : IDisposable
    {
        private readonly ClientParts _parts;
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();

        public NamedScreensTests()
        {
            StandInServer.Reset();
            _parts = new ClientParts(new[]
            {
                typeof(DatabaseUpdateViewModel), typeof(HelpAboutViewModel), typeof(LocateItemViewModel),
                typeof(LockSearchResultViewModel), typeof(LockUnlockPackCommentViewModel),
                typeof(LoginAddViewModel), typeof(LoginEditSiteLocationViewModel)
            }, "PopupRegion");
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(e => _notices.Add(e));
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        /// <summary>
        /// query, when given, starts with ?, and an empty one leaves the bare view name; for
        /// example, LocateItemView plus ?LocateResultType=Pack&amp;ScannedArea=SetChecking
        /// navigates to that whole string.
        /// </summary>
        private T Open<T>(string viewName, string query = "", object data = null)
        {
            var screen = _parts.AddView(viewName, _parts.Get<T>());
            // The Context is set before Navigate so that it is in place when the screen is
            // navigated to; a null data clears whatever an earlier screen left there.
            _parts.Regions.Regions["PopupRegion"].Context = data;
            _parts.Navigate("PopupRegion", viewName + query);
            return screen;
        }

        [Fact]
        public void DatabaseUpdateAsksForTheScriptsOfTheLoginAndReportsTheFailure()
        {
            var credentials = new LoginCredentialsDTO { Username = "admin" };

            // Opening alone sends the update check, carrying the credentials object taken from the
            // Context.
            Open<IDatabaseUpdateViewModel>("DatabaseUpdateView", "", credentials);

            var sent = (DatabaseUpdateLoginRequest)StandInServer.ReceivedRequests.Single();
            Assert.Same(credentials, sent.Credentials);
            Assert.True(sent.InitialCheck);
            Assert.False(sent.IsStart);
            Assert.Equal("Update Error", _notices.Last().Title);
            // After the failure, StartUpdateCommand can still run.
            Assert.True(_parts.Get<IDatabaseUpdateViewModel>().StartUpdateCommand.CanExecute(null));
        }

        [Fact]
        public void HelpAboutShowsTheClientVersion()
        {
            var about = Open<IHelpAboutViewModel>("HelpAboutView");

            // The version comes from the client's Authorization, so nothing is asked of the
            // server.
            Assert.Equal(_parts.Authorization.ClientVersion.ToString(), about.ClientVersion);
            Assert.Empty(StandInServer.ReceivedRequests);
        }

        [Fact]
        public void LocateItemShowsTheResultItWasGiven()
        {
            var result = new LocatePackResultDTO { PackItemGIAI = "GIAI1", PositionDescription = "Tray 2" };

            var locate = Open<ILocateItemViewModel>("LocateItemView", "?LocateResultType=Pack&ScannedArea=SetChecking", result);

            // The result object comes through from the Context by reference, and the two strings
            // come from the query.
            Assert.Same(result, locate.Result);
            Assert.Equal("Pack", locate.LocateResultType);
            Assert.Equal("SetChecking", locate.ScannedArea);
        }

        [Fact]
        public void LockSearchFindsPacksAndOpensTheUnlockCommentForTheChosenOne()
        {
            var pack = new PackHeaderDTO { Id = Guid.NewGuid(), IsLocked = true, UniqueCode = "PK1", Lot = 3 };
            // Each LocatePackResultDTO wraps a PackHeaderDTO in its pack field; this one locked
            // pack with lot 3 is what the search finds.
            StandInServer.SetAnswer<LocatePackRequest>(new PackLocateResponse
            {
                IsSuccess = true,
                Entities = new List<LocatePackResultDTO> { new LocatePackResultDTO { pack = pack } }
            });
            // Registered only to record the navigation that SelectCommand makes.
            var comment = _parts.AddView("LockUnlockPackCommentView");
            var search = Open<ILockSearchResultViewModel>("LockSearchResultView", "?FromFunction=Unlock");
            // Search is disabled while QuickFind is empty.
            Assert.False(search.SearchCommand.CanExecute(null));

            search.QuickFind = "PK1";
            search.SearchCommand.Execute(null);
            search.SelectedResult = search.Results.Single();
            search.SelectCommand.Execute(null);

            Assert.Equal("PK1", ((LocatePackRequest)StandInServer.ReceivedRequests.Single()).EntityFilter.QuickFind);
            // Navigation parameters hold strings, hence "true" rather than a bool.
            Assert.Equal("true", comment.NavigatedTo.Single().Parameters["IsEditing"]);
            // SelectCommand leaves the chosen packs in the PopupRegion Context as
            // PackLockUnlockDTO items, the same way Open hands data to a screen.
            var packs = (IList<PackLockUnlockDTO>)_parts.Regions.Regions["PopupRegion"].Context;
            Assert.Equal(pack.Id, packs.Single().Id);
            Assert.True(packs.Single().IsLocked);
        }

        [Fact]
        public void UnlockingSendsTheCommentAndUnlocks()
        {
            var packs = new List<PackLockUnlockDTO> { new PackLockUnlockDTO { Id = Guid.NewGuid(), IsLocked = true, Lot = 3 } };
            var screen = Open<ILockUnlockPackCommentViewModel>("LockUnlockPackCommentView", "?IsEditing=true&FromFunction=Unlock", packs);
            // Save stays disabled until a comment is entered.
            Assert.False(screen.SaveCommand.CanExecute());

            screen.Comment = "Repaired";
            screen.SaveCommand.Execute();

            // Unlocking sends the pack with IsLocked false and maps Lot to LotNumber, so 3 in
            // gives 3 out.
            var sent = ((LockOrUnlockPackRequest)StandInServer.ReceivedRequests.Single()).Entities.Single();
            Assert.Equal(packs[0].Id, sent.Id);
            Assert.False(sent.IsLocked);
            Assert.Equal("Repaired", sent.Comment);
            Assert.Equal(3, sent.LotNumber);
        }

        [Fact]
        public void ViewingALockSendsNothing()
        {
            var packs = new List<PackLockUnlockDTO> { new PackLockUnlockDTO { Id = Guid.NewGuid(), IsLocked = true } };
            // With IsEditing=false the screen only views, so even with a comment entered the save
            // cannot run.
            var screen = Open<ILockUnlockPackCommentViewModel>("LockUnlockPackCommentView", "?IsEditing=false", packs);

            screen.Comment = "Anything";

            Assert.False(screen.SaveCommand.CanExecute());
            Assert.Empty(StandInServer.ReceivedRequests);
        }

        [Fact]
        public void LoginAddSendsTheNewLoginForTheNewSite()
        {
            var site = Guid.NewGuid();
            // The site id travels in the query and comes back as DefaultSiteLocationId in the
            // request.
            var screen = Open<ILoginAddViewModel>("LoginAddView", "?SiteLocationId=" + site);
            var model = ((LoginAddViewModel)screen).Model;
            model.Username = "sitelead";
            model.LoginPassword = "Pa55word";
            model.ConfirmPassword = "Pa55word";

            // Save is called directly on the view model rather than through a command.
            screen.Save();

            var sent = (SaveLoginRequest)StandInServer.ReceivedRequests.Single();
            Assert.Equal("sitelead", sent.Entity.Username);
            Assert.Equal(site, sent.Entity.DefaultSiteLocationId);
        }

        [Fact]
        public void LoginAddWithPasswordsThatDifferIsNotSent()
        {
            var screen = Open<ILoginAddViewModel>("LoginAddView", "?SiteLocationId=" + Guid.NewGuid());
            var model = ((LoginAddViewModel)screen).Model;
            model.Username = "sitelead";
            model.LoginPassword = "Pa55word";
            model.ConfirmPassword = "other";

            screen.Save();

            Assert.Empty(StandInServer.ReceivedRequests);
            // Mismatched passwords stop the save before any request is made, and the message
            // arrives in the notice's Content.
            Assert.Equal("The passwords do not match.", _notices.Single().Content);
        }

        [Fact]
        public void SwitchSiteSendsTheChosenSiteAndStaysLoggedInUntilTheServerAgrees()
        {
            var other = new ForeignKeyItem(Guid.NewGuid(), "North", true);
            // Of the two sites, only the one whose third argument is true is listed, as the Single
            // below shows.
            StandInServer.SetAnswer<GetAllSiteLocationRequest>(new SiteLocationListResponse
            {
                IsSuccess = true,
                Entities = new List<ForeignKeyItem> { other, new ForeignKeyItem(Guid.NewGuid(), "Closed", false) }
            });
            var loginRequired = false;
            _parts.Events.GetEvent<LogInRequiredEvent>().Subscribe(e => loginRequired = true);
            var screen = Open<ILoginEditSiteLocationViewModel>("LoginEditSiteLocationView");

            Assert.Same(other, screen.SiteLocations.Single());
            screen.SelectedSiteLocation = other;
            screen.SaveCommand.Execute(null);

            // OfType skips the site-list request, which is recorded as well.
            var sent = StandInServer.ReceivedRequests.OfType<UpdateLoginDefaultSiteLocationRequest>().Single();
            Assert.Equal(other.Id, sent.LoginSiteLocation.SiteLocationId);
            // No LogInRequiredEvent is raised and the popup stays open, because the server's reply
            // does not confirm the switch.
            Assert.False(loginRequired);
            Assert.Contains(screen, _parts.ViewsIn("PopupRegion"));
        }
    }
}

/*
 * Exercises the washer unload and fail-chamber view models by navigating to them in a ClientParts
 * composition, with StandInServer answering each request and recording what was sent. The
 * constructor composes the screens and their print parts around one popup region and starts
 * collecting notifications and confirmation questions. Each test then sets the lock and load
 * answers it needs before navigating, because navigation is what sends the requests. Sent reads
 * the recorded requests back by type, and Dispose resets StandInServer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Client.Modules.WashRoom.Services;
using SyvaVan.Client.Modules.WashRoom.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.WashRoom
{
    /// <summary>
    /// The unload screen and the tunnel washer's fail chamber screen, which print through the
    /// wash area print service (composed here with the real printing parts).
    /// </summary>
    public sealed class WasherUnloadAndFailChamberTests : IDisposable
    {
        /// <summary>
        /// Composed client built for each test instance; its Events and Regions are the ones the
        /// screens publish to and are shown in.
        /// </summary>
        private readonly ClientParts _parts;
        /// <summary>
        /// Filled by the subscriptions in the constructor, so a test can check afterwards what a
        /// screen told or asked the user.
        /// </summary>
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();
        private readonly List<ShowConfirmationEventArgs> _questions = new List<ShowConfirmationEventArgs>();
        /// <summary>
        /// xUnit builds a new instance for each test, so every test works with its own washer id.
        /// </summary>
        private readonly Guid _washerId = Guid.NewGuid();

        public WasherUnloadAndFailChamberTests()
        {
            // StandInServer is reached through static members that all tests share, so it is reset
            // before this test sets any answer and again in Dispose.
            StandInServer.Reset();
            // No setting is switched on; only the two refresh rates are answered.
            SiteSettings.Answer();
            // Only PopupRegion is created, and every navigation below targets it.
            _parts = new ClientParts(new[]
            {
                typeof(WasherUnloadViewModel), typeof(FailChamberViewModel), typeof(WashAreaPrintService), typeof(PackAlertService),
                typeof(LookupsDataService), typeof(DirectPrintService), typeof(LocalReportDataService), typeof(EmbeddedPrintService),
                typeof(EmbeddedPrintDisplayService), typeof(EmbeddedPrintDirectService), typeof(BarcodeService)
            }, "PopupRegion");
            // Both subscriptions are made before any navigation, so nothing raised while a screen
            // opens is missed.
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
            _parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(q => _questions.Add(q));
            // Every test answers the machine note lookup with an empty list.
            StandInServer.SetAnswer<GetAllMachineNotesByTypeRequest>(new MachineNoteListResponse { Entities = new List<ForeignKeyItem>() });
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        /// <summary>
        /// Materialised as a list so a test can call Single or First on the requests of one type.
        /// </summary>
        private static IList<T> Sent<T>()
        {
            return StandInServer.ReceivedRequests.OfType<T>().ToList();
        }

        /// <summary>
        /// A load whose packs, trolleys and carts are empty lists rather than null.
        /// </summary>
        private static WasherLoadDTO Load()
        {
            return new WasherLoadDTO
            {
                Packs = new List<PackTrackingWasherDTO>(),
                Trolleys = new List<TrolleyTrackingWasherDTO>(),
                WasherCarts = new List<WasherCartTrackingDTO>()
            };
        }

        [Fact]
        public void UnloadingLocksTheWasherThenLoadsItsLoadForUnloading()
        {
            StandInServer.SetAnswer<LockWasherRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetWasherLoadRequest>(new WasherLoadResponse { Entity = Load() });
            // Cast to the concrete class to reach Model and the commands; the view is registered
            // with this view model before navigating, so the id in the query reaches it.
            var screen = (WasherUnloadViewModel)_parts.AddView("WasherUnloadView", _parts.Get<IWasherUnloadViewModel>());

            _parts.Navigate("PopupRegion", "WasherUnloadView?id=" + _washerId);

            Assert.Equal(_washerId, Sent<LockWasherRequest>().Single().WasherId);
            // Only the first load request is checked.
            var load = Sent<GetWasherLoadRequest>().First();
            Assert.Equal(_washerId, load.EntityId);
            Assert.True(load.isUnloading);
            // With the empty load the process type stays NotSet and failing everything is not
            // allowed.
            Assert.Equal(WasherProcessTypeEnum.NotSet, screen.Model.WasherProcessType);
            Assert.False(screen.FailAllCommand.CanExecute(null));
        }

        [Fact]
        public void APrintoutAddedFromTheUnloadIsKeptAsTheCycleImage()
        {
            // The shell's popup region shows its popups together, so the unload stays open under
            // the media popup.
            _parts.Regions.Regions.Remove("PopupRegion");
            _parts.Regions.Regions.Add(new Microsoft.Practices.Prism.Regions.AllActiveRegion { Name = "PopupRegion" });
            StandInServer.SetAnswer<LockWasherRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetWasherLoadRequest>(new WasherLoadResponse { Entity = Load() });
            // Added without a view model; it only records what it was navigated to with.
            var media = _parts.AddView("MediaAddFileView");
            var screen = (WasherUnloadViewModel)_parts.AddView("WasherUnloadView", _parts.Get<IWasherUnloadViewModel>());
            _parts.Navigate("PopupRegion", "WasherUnloadView?id=" + _washerId);

            screen.AddPrintoutImageCommand.Execute(null);
            // Publishing a MediaFileDTO plays the part of the media popup handing back the chosen
            // file.
            _parts.Events.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<SyvaVan.Common.TransferObjects.Admin.MediaFileDTO>>().Publish(new SyvaVan.Common.TransferObjects.Admin.MediaFileDTO { FileName = "cycle.pdf" });

            Assert.Equal("CycleWasher", media.NavigatedTo.Single().Parameters["FromFunction"]);
            // The unload stays open, so the washer is not unlocked.
            Assert.Empty(Sent<UnlockWasherRequest>());
            Assert.Equal("cycle.pdf", screen.Model.CycleImage.FileName);
        }

        [Fact]
        public void AWasherLockedElsewhereIsNotUnloadedAndTheUserIsTold()
        {
            // The failure reason reaches the user unchanged as the notice content.
            StandInServer.SetAnswer<LockWasherRequest>(new LockUnlockResponse { IsSuccess = false, FailureReason = "Locked by W. Smith" });
            _parts.AddView("WasherUnloadView", _parts.Get<IWasherUnloadViewModel>());

            _parts.Navigate("PopupRegion", "WasherUnloadView?id=" + _washerId);

            Assert.Empty(Sent<GetWasherLoadRequest>());
            Assert.Equal("Locked by W. Smith", _notices.Single().Content);
            Assert.Empty(Sent<UnlockWasherRequest>());
        }

        [Fact]
        public void FailingAChamberAsksFirstThenLoadsThatChambersLoad()
        {
            StandInServer.SetAnswer<LockWasherRequest>(new LockUnlockResponse { IsSuccess = true });
            StandInServer.SetAnswer<GetWasherLoadRequest>(new WasherLoadResponse { Entity = Load() });
            var screen = (FailChamberViewModel)_parts.AddView("FailChamberView", _parts.Get<IFailChamberViewModel>());
            // The context is set before navigating so the screen finds the chamber when it opens:
            // 2 is the chamber number, 3 the number shown to the user.
            _parts.Regions.Regions["PopupRegion"].Context = new WasherChamberDTO { WasherId = _washerId, ChamberNumber = 2, DisplayChamberNumber = 3 };

            _parts.Navigate("PopupRegion", "FailChamberView?id=" + _washerId);

            Assert.Equal("Fail Chamber", _questions.Single().Title);
            Assert.Empty(Sent<GetWasherLoadRequest>());
            // Answering yes is what lets the load request go out.
            _questions.Single().CallbackWithConfirmation(true);

            // The override carries ChamberNumber (2), while the screen shows DisplayChamberNumber
            // (3).
            Assert.Equal(2, Sent<GetWasherLoadRequest>().Single().ChamberNumberOverride);
            Assert.Equal(3, screen.ChamberNumber);
        }

        [Fact]
        public void DecliningToFailTheChamberGoesBackAndUnlocksTheWasher()
        {
            // No load answer is set because a declined question never asks for the load.
            StandInServer.SetAnswer<LockWasherRequest>(new LockUnlockResponse { IsSuccess = true });
            var screen = (FailChamberViewModel)_parts.AddView("FailChamberView", _parts.Get<IFailChamberViewModel>());
            _parts.Regions.Regions["PopupRegion"].Context = new WasherChamberDTO { WasherId = _washerId, ChamberNumber = 1 };
            _parts.Navigate("PopupRegion", "FailChamberView?id=" + _washerId);

            _questions.Single().CallbackWithConfirmation(false);

            Assert.Empty(Sent<GetWasherLoadRequest>());
            Assert.Equal(_washerId, Sent<UnlockWasherRequest>().Single().WasherId);
            // Having gone back, the screen is no longer active.
            Assert.False(screen.IsActive);
        }
    }
}

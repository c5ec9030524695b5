/*
 * Drives the inventory grid's archive step directly through reflection, then checks what reaches
 * StandInServer and which notifications the grid raises. The constructor subscribes to the
 * notification and quick-text events before it builds the grid. Every notice is recorded, and
 * every reason prompt is answered at once with a fixed reason and a confirmation. Each test sets
 * the non-conformance answer, selects items through Archive, and then reads the recorded requests
 * in order: the non-conformance check, the remove request and the closing search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.InventoryScreens
{
    /// <summary>
    /// Archiving from the inventory grid, once its "Remove?" question is answered yes: the grid
    /// asks for a reason, checks the items for active non-conformances and removes them. The grid
    /// builds WPF converters in its constructor, which Mono cannot load, so it is made without that
    /// constructor: its base class's constructor runs and MEF composes its imports; the commands
    /// the constructor would build do nothing. Nobody is signed in to hold the archive permission,
    /// so each test starts where the confirmed question leads, at DispatchDeactivateRequest.
    /// </summary>
    public sealed class InventoryArchiveTests : InventoryParts
    {
        /// <summary>
        /// Collects every notification the grid publishes, in order. Tests that expect none assert
        /// it stays empty. The others take the notice with Single, so a second notice would fail
        /// them.
        /// </summary>
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();
        /// <summary>
        /// Built without its constructor, so only what the archive path reaches is usable on it.
        /// </summary>
        private readonly InventoryManagementViewModel _grid;

        public InventoryArchiveTests()
        {
            // Recorded notices are not answered here; a test that needs the archive to go on calls
            // the notice's Callback itself.
            Parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
            // Plays the user on the reason prompt. The prompt's Content is the QuickTextDTO to
            // fill, and calling Callback with true and the filled DTO confirms it. That text is
            // the DeactivationReason the tests then find on the remove request.
            Parts.Events.GetEvent<ShowQuickTextEvent>().Subscribe(q =>
            {
                var reason = (QuickTextDTO)q.Content;
                reason.QuickText = "Damaged beyond repair";
                q.Callback(true, reason);
            });

            _grid = Parts.WithoutItsConstructor<InventoryManagementViewModel>();
        }

        /// <summary>
        /// Sets the grid as a multi-row selection would leave it: SelectedResult is the first item
        /// and SetSelectedResults holds all of them. It then invokes the private
        /// DispatchDeactivateRequest by name. If that method is renamed, GetMethod returns null and
        /// the Invoke call throws a NullReferenceException.
        /// </summary>
        private void Archive(params InventoryGridDTO[] items)
        {
            _grid.SelectedResult = items[0];
            _grid.SetSelectedResults(items);
            typeof(InventoryManagementViewModel).GetMethod("DispatchDeactivateRequest", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_grid, null);
        }

        /// <summary>
        /// A fresh Id per item lets each request be matched back to the item it names.
        /// </summary>
        private static InventoryGridDTO Item(string description)
        {
            return new InventoryGridDTO { Id = Guid.NewGuid(), Description = description, IsActive = true };
        }

        /// <summary>
        /// With no statuses the answer carries an empty list. The archive then goes ahead with no
        /// warning, as the first test shows.
        /// </summary>
        private static void NonConformances(params NonConformanceStatusDTO[] statuses)
        {
            StandInServer.SetAnswer<GetActiveNonConformanceRequest>(new ActiveNonConformanceResponse { NonConformanceStatuses = statuses.ToList() });
        }

        [Fact]
        public void ArchivingAnItemWithAReasonRemovesItWithThatReasonAndSearchesAgain()
        {
            var tray = Item("Ortho Tray");
            NonConformances();

            Archive(tray);

            // The check is sent for exactly the selected item, before any removal.
            Assert.Equal(new[] { tray.Id }, Sent<GetActiveNonConformanceRequest>().PackIds);
            var removed = Sent<RemovePackRequest>();
            Assert.Equal(tray.Id, removed.EntityId);
            Assert.Equal("Damaged beyond repair", removed.DeactivationReason);
            // The search is the last request received, so it follows the removal.
            Assert.IsType<SearchInventoryGridViewRequest>(StandInServer.ReceivedRequests.Last());
            Assert.Empty(_notices);
        }

        [Fact]
        public void AnItemWithAnActiveNonConformanceIsArchivedOnlyOnceItsWarningIsClosed()
        {
            var tray = Item("Ortho Tray");
            NonConformances(new NonConformanceStatusDTO { HasActiveNonConformance = true, WarningMessage = "Ortho Tray: missing scissors" });

            Archive(tray);

            // The warning comes first and nothing is removed while it is open.
            var warning = _notices.Single();
            Assert.Equal("Active Non-Conformance/s", warning.Title);
            // With one status, the content is the fixed heading, a newline, and that status's
            // WarningMessage.
            Assert.Equal("Please be aware the following items have active non conformances" + Environment.NewLine + "Ortho Tray: missing scissors", warning.Content);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<RemovePackRequest>());

            // Closing the warning is what lets the removal and the search go out.
            warning.Callback();

            Assert.Equal(tray.Id, Sent<RemovePackRequest>().EntityId);
            Assert.IsType<SearchInventoryGridViewRequest>(StandInServer.ReceivedRequests.Last());
        }

        [Fact]
        public void OfTheSelectedItemsOneAtALocationTheRuleForbidsIsRefusedWithItsMessageAndOnlyTheOthersAreArchived()
        {
            // This item sits at a TransferPoint and is the one refused. The quarantined item and
            // the item with no location both go through.
            var inTheatre = Item("Hip Set");
            inTheatre.CurrentLocationId = Guid.NewGuid();
            inTheatre.CurrentLocationType = TrackedEntityTypeEnum.TransferPoint;
            inTheatre.CurrentLocation = "Theatre 2";
            var tray = Item("Ortho Tray");
            var quarantined = Item("Knee Set");
            quarantined.CurrentLocationId = Guid.NewGuid();
            quarantined.CurrentLocationType = TrackedEntityTypeEnum.Quarantine;
            NonConformances();

            Archive(inTheatre, tray, quarantined);

            var refused = _notices.Single();
            Assert.Equal("Unable to Archive", refused.Title);
            // Each refused item appears as its Description, "is at" and its CurrentLocation,
            // followed by a newline, so the content ends with a newline.
            Assert.Equal("Unable to archive the following Items as they are currently: " + Environment.NewLine + "Hip Set is at Theatre 2" + Environment.NewLine, refused.Content);
            // The refused item is dropped before the check, which gets the remaining two in
            // selection order.
            Assert.Equal(new[] { tray.Id, quarantined.Id }, Sent<GetActiveNonConformanceRequest>().PackIds);
            var removed = Sent<RemovePackListRequest>();
            // With two items left, the list request is used and no single-item RemovePackRequest
            // is sent.
            Assert.Equal(new[] { tray.Id, quarantined.Id }, removed.EntityIdList);
            Assert.Equal("Damaged beyond repair", removed.DeactivationReason);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<RemovePackRequest>());
        }
    }
}

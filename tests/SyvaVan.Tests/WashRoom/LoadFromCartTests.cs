using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Modules.WashRoom.Events;
using SyvaVan.Client.Modules.WashRoom.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.WashRoom
{
    /// <summary>
    /// Loading a washer from a cart (the load screen's LoadFromCartCommand opens these two popups):
    /// the loaded carts free of other sessions are offered, and the chosen cart's packs are
    /// checked against the washer before the cart is handed back to the load screen.
    /// </summary>
    public sealed class LoadFromCartTests : IDisposable
    {
        private readonly ClientParts _parts;
        private readonly Guid _washerId = Guid.NewGuid();
        /// <summary>
        /// Collects each payload of `WasherCartSelectedEvent` in publish order, null payloads
        /// included, so a test can tell "nothing published" from "published null".
        /// </summary>
        private readonly List<WasherCartLoadDTO> _chosen = new List<WasherCartLoadDTO>();

        public LoadFromCartTests()
        {
            StandInServer.Reset();
            SiteSettings.Answer();
            _parts = new ClientParts(new[] { typeof(SelectWasherCartViewModel), typeof(ConfirmWasherCartViewModel), typeof(SyvaVan.Client.Infrastructure.Services.LookupsDataService) }, "PopupRegion");
            _parts.Events.GetEvent<WasherCartSelectedEvent>().Subscribe(c => _chosen.Add(c));
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        /// <summary>
        /// The answers are set before navigating so that the load and validation requests sent
        /// while the confirm popup opens get them. Each id passed in `invalid` comes back as a pack
        /// the washer cannot take.
        /// </summary>
        private ConfirmWasherCartViewModel OpenConfirm(WasherCartLoadDTO cart, params Guid[] invalid)
        {
            StandInServer.SetAnswer<GetWasherCartLoadRequest>(new WasherCartLoadResponse { Entity = cart });
            StandInServer.SetAnswer<ValidateWasherCartLoadRequest>(new ValidateWasherCartLoadResponse { InvalidPackDetailIds = invalid.ToList() });
            var confirm = (ConfirmWasherCartViewModel)_parts.AddView("ConfirmWasherCartView", _parts.Get<IConfirmWasherCartViewModel>());
            // The cart id and washer id travel as query parameters named `id` and `WasherId`, the
            // same names the select popup passes on.
            _parts.Navigate("PopupRegion", "ConfirmWasherCartView?id=" + cart.Id + "&WasherId=" + _washerId);
            return confirm;
        }

        [Fact]
        public void OnlyLoadedCartsWithoutSessionsAreOfferedAndTheChosenOneIsConfirmed()
        {
            var loaded = new WasherCartHeaderDTO { Id = Guid.NewGuid(), Status = TrackedEntityStatusEnum.WasherCartLoaded };
            // Of the three carts, this one is loaded but has one active session and the next one
            // is empty, so only `loaded` may reach the list.
            var busy = new WasherCartHeaderDTO { Id = Guid.NewGuid(), Status = TrackedEntityStatusEnum.WasherCartLoaded, NoOfActiveSessions = 1 };
            var empty = new WasherCartHeaderDTO { Id = Guid.NewGuid(), Status = TrackedEntityStatusEnum.WasherCartEmpty };
            StandInServer.SetAnswer<GetAllWasherCartRequest>(new WasherCartListResponse { Entities = new List<WasherCartHeaderDTO> { loaded, busy, empty } });
            // The confirm view is added without a view model, so it only records the navigation
            // the select popup makes to it.
            var confirm = _parts.AddView("ConfirmWasherCartView");
            var select = (SelectWasherCartViewModel)_parts.AddView("SelectWasherCartView", _parts.Get<ISelectWasherCartViewModel>());
            _parts.Navigate("PopupRegion", "SelectWasherCartView?WasherId=" + _washerId);

            Assert.Same(loaded, select.WasherCarts.Single());
            select.SelectedWasherCartId = loaded.Id;
            select.ConfirmWasherCart();

            // `Single` also checks that confirming navigates exactly once.
            var parameters = confirm.NavigatedTo.Single().Parameters;
            Assert.Equal(loaded.Id.ToString(), parameters["id"]);
            Assert.Equal(_washerId.ToString(), parameters["WasherId"]);
        }

        [Fact]
        public void ACartWhosePacksAllSuitTheWasherIsHandedBack()
        {
            var pack = new PackTrackingWasherDTO { PackDetailId = Guid.NewGuid() };
            var cart = new WasherCartLoadDTO { Id = Guid.NewGuid(), Packs = new List<PackTrackingWasherDTO> { pack } };
            var confirm = OpenConfirm(cart);

            var validated = StandInServer.ReceivedRequests.OfType<ValidateWasherCartLoadRequest>().Single();
            Assert.Equal(_washerId, validated.WasherId);
            // The validation request carries the washer from the navigation and every pack detail
            // id on the cart, here just the one pack.
            Assert.Equal(new[] { pack.PackDetailId }, validated.PackDetailIds);
            Assert.True(confirm.OkCommand.CanExecute());
            confirm.OkCommand.Execute();

            Assert.Same(cart, _chosen.Single());
        }

        [Fact]
        public void ACartHoldingAPackTheWasherCannotTakeIsNotHandedBack()
        {
            var pack = new PackTrackingWasherDTO { PackDetailId = Guid.NewGuid() };
            var cart = new WasherCartLoadDTO { Id = Guid.NewGuid(), Packs = new List<PackTrackingWasherDTO> { pack } };
            // The server reports the cart's only pack as invalid, so validation must fail.
            var confirm = OpenConfirm(cart, pack.PackDetailId);

            Assert.False(confirm.IsItemLoadValidationPassed);
            // Executing OK after a failed validation still publishes the event, but with null
            // instead of the cart, which the `Single` below proves.
            confirm.OkCommand.Execute();

            Assert.Null(_chosen.Single());
        }
    }
}

/*
 * Keeps the board's cart list current by polling the server while the view is active, and reloads
 * at once on a WasherCartLoadUpdatedEvent. The event subscriptions and the timer follow activation
 * and deactivation; RefreshTimerControlEvent can stop or restart polling from elsewhere. Opening a
 * cart checks that it is on the current list with no active sessions, then passes that list entry
 * to the load/unload service.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WashRoom.Events;
using SyvaVan.Client.Modules.WashRoom.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Display board of the washer carts, refreshed on the washers' timer while the view is active
    /// and reloaded when a cart load changes. Choosing a cart hands it to the cart load/unload
    /// service, which opens the load screen.
    /// </summary>
    [Export(typeof(IWasherCartsViewModel))]
    public sealed class WasherCartsViewModel : NavigationAwareViewModel, IWasherCartsViewModel
    {
        private readonly IWasherCartLoadUnloadService _washerCartLoadUnloadService;
        private readonly DelegateCommand<Guid?> _loadUnloadWasherCartCommand;
        private ObservableCollection<WasherCartHeaderDTO> _washerCarts;
        /// <summary>
        /// Created on the first start and reused afterwards; its period is fixed at creation, so
        /// later changes to _refreshRate do not affect it.
        /// </summary>
        private TimerInstance _refreshTimer;
        /// <summary>
        /// Seconds, from the WashersRefreshRate setting; multiplied by 1000 for the timer, e.g. 30
        /// gives a 30000 ms period.
        /// </summary>
        private int _refreshRate;

        [ImportingConstructor]
        public WasherCartsViewModel(IWasherCartLoadUnloadService washerCartLoadUnloadService)
        {
            _washerCartLoadUnloadService = washerCartLoadUnloadService;
            _loadUnloadWasherCartCommand = new DelegateCommand<Guid?>(LoadUnloadWasherCart, CanLoadUnloadWasherCart);
        }

        public ObservableCollection<WasherCartHeaderDTO> WasherCarts
        {
            get { return _washerCarts; }
            set
            {
                if (_washerCarts != value)
                {
                    _washerCarts = value;
                    RaisePropertyChanged(() => WasherCarts);
                }
            }
        }

        public DelegateCommand<Guid?> LoadUnloadWasherCartCommand
        {
            get { return _loadUnloadWasherCartCommand; }
        }

        /// <summary>
        /// Only a cart on the board that no other session is using can be opened.
        /// </summary>
        public bool CanLoadUnloadWasherCart(Guid? washerCartId)
        {
            // A null id, or a board whose first reply has not yet arrived, disables the command.
            if (washerCartId == null || WasherCarts == null)
            {
                return false;
            }

            var washerCart = WasherCarts.FirstOrDefault(c => c.Id == washerCartId.Value);
            // An id missing from the current list, e.g. a cart gone since the last reload, is
            // refused.
            return washerCart != null && washerCart.NoOfActiveSessions == 0;
        }

        public void LoadUnloadWasherCart(Guid? washerCartId)
        {
            if (!CanLoadUnloadWasherCart(washerCartId))
            {
                // Applies the same check to direct calls.
                throw new InvalidOperationException();
            }

            // Hands over the DTO from the loaded list; First cannot fail here because the check
            // above found it.
            _washerCartLoadUnloadService.LoadUnloadWasherCart(WasherCarts.First(c => c.Id == washerCartId.Value));
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Read on each navigation, but only the first timer creation uses it.
            _refreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.WashersRefreshRate);
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // A hidden board gets no reloads or timer commands; OnViewDeactivated removes these
            // same handlers.
            EventAggregator.GetEvent<WasherCartLoadUpdatedEvent>().Subscribe(OnWasherCartLoadChanged);
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Subscribe(RefreshTimerControl);
            RefreshTimerStart();
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            EventAggregator.GetEvent<WasherCartLoadUpdatedEvent>().Unsubscribe(OnWasherCartLoadChanged);
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Unsubscribe(RefreshTimerControl);
            RefreshTimerStop();
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            GetAllWasherCarts(false);
        }

        /// <summary>
        /// The timer stops while the request is out and restarts from its answer, so polls never
        /// overlap.
        /// </summary>
        private void GetAllWasherCarts(bool background)
        {
            // Also stops the timer for the foreground loads from InitViewData and from cart-load
            // changes.
            RefreshTimerStop();

            DataService.DispatchRequest<GetAllWasherCartRequest, WasherCartListResponse>(
                background,
                new GetAllWasherCartRequest(),
                response =>
                {
                    // Replaces the collection instead of editing it, so the setter raises the
                    // change and bindings pick up the new list.
                    WasherCarts = new ObservableCollection<WasherCartHeaderDTO>(response.Entities);
                    // A reply that arrives after the board was hidden leaves the timer stopped.
                    if (IsActive)
                        RefreshTimerStart();
                });
        }

        private void OnWasherCartLoadChanged(WasherCartLoadDTO washerCartLoad)
        {
            // Foreground request, unlike the timer's background refresh.
            GetAllWasherCarts(false);
        }

        private void RefreshWasherCarts()
        {
            GetAllWasherCarts(true);
        }

        private void RefreshTimerStart()
        {
            if (_refreshTimer == null)
            {
                _refreshTimer = TimerService.Create(_refreshRate * 1000, RefreshWasherCarts);
            }

            // Skipped when already running, so a repeated activation or start command does not
            // restart the period.
            if (!_refreshTimer.IsRunning())
            {
                _refreshTimer.Start();
            }
        }

        private void RefreshTimerStop()
        {
            if (_refreshTimer != null)
            {
                _refreshTimer.Stop();
            }
        }

        private void RefreshTimerControl(RefreshTimerControlEnum type)
        {
            // Any value other than Stop counts as a start.
            if (type == RefreshTimerControlEnum.Stop)
            {
                RefreshTimerStop();
            }
            else
            {
                RefreshTimerStart();
                // Reloads at once instead of waiting a full period; the reload stops the timer
                // again until its reply.
                RefreshWasherCarts();
            }
        }
    }
}

/*
 * Backs the washers board. It holds the washer header list, refreshes it on a timer, and refetches
 * it after washer change or load events. It also offers a load/unload command for each washer. The
 * event subscriptions and the timer start on view activation and are released on deactivation.
 * Every fetch stops the timer, and the reply restarts it only if the view is still active. A
 * load/unload click re-reads the washer header and passes it to the load/unload service. That
 * service's ShowLoadUnloadEvent is answered by raising a confirmation interaction and sending the
 * result back through the event's callback.
 */
namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Linq.Expressions;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;

    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.WashRoom.Events;
    using SyvaVan.Client.Modules.WashRoom.Interactivity;
    using SyvaVan.Client.Modules.WashRoom.Services;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Washer;
    using SyvaVan.Common.Responses.Washer;
    using SyvaVan.Common.TransferObjects.Washer;
    using SyvaVan.Common.Validation;

    [Export(typeof(IWashersViewModel))]
    public sealed class WashersViewModel : NavigationAwareViewModel, IWashersViewModel
    {
        /// <summary>
        /// The timer is created on the first start and reused afterwards, so a later change to
        /// _refreshRate does not alter its interval.
        /// </summary>
        private TimerInstance _refreshTimer;

        /// <summary>
        /// This is the number of seconds between background refreshes, read from system settings on
        /// navigation. It is multiplied by 1000 when the timer is created.
        /// </summary>
        private int _refreshRate;

        private readonly IWasherLoadUnloadService _washerLoadUnloadService;

        /// <summary>
        /// The list is replaced wholesale on each fetch rather than edited in place, so the
        /// setter's change notification rebinds the board.
        /// </summary>
        private ObservableCollection<WasherHeaderDTO> _washers;

        private readonly DelegateCommand<Guid?> _loadUnloadWasherCommand;

        private readonly InteractionRequest<Confirmation> _loadUnloadConfirmInteractionRequest;

        /// <summary>
        /// Token of the current ShowLoadUnloadEvent subscription, kept so that LoadUnloadWasher can
        /// drop the previous subscription before subscribing again.
        /// </summary>
        private SubscriptionToken subscriptionToken;

        #region Constructors

        [ImportingConstructor]
        public WashersViewModel(IWasherLoadUnloadService washerLoadUnloadService)
        {
            // The command's can-execute predicate is CanLoadUnloadWasher, which is evaluated
            // against the current Washers list.
            this._loadUnloadWasherCommand = new DelegateCommand<Guid?>(this.LoadUnloadWasher, this.CanLoadUnloadWasher);

            this._washerLoadUnloadService = washerLoadUnloadService;

            //ConfirmationInteractionRequest interactions
            this._loadUnloadConfirmInteractionRequest = new InteractionRequest<Confirmation>();
        }
        #endregion

        #region ConfrimationInteractionRequest
        public IInteractionRequest LoadUnloadConfirmInteractionRequest
        {
            get
            {
                return this._loadUnloadConfirmInteractionRequest;
            }
        }
        #endregion

        public ObservableCollection<WasherHeaderDTO> Washers
        {
            get
            {
                return this._washers;
            }
            set
            {
                // The comparison is by reference: assigning the same collection raises no
                // notification, but a new collection with identical contents does.
                if (this._washers != value)
                {
                    this._washers = value;
                    this.RaisePropertyChanged(() => this.Washers);
                }
            }
        }

        public DelegateCommand<Guid?> LoadUnloadWasherCommand
        {
            get
            {
                return this._loadUnloadWasherCommand;
            }
        }

        public bool CanLoadUnloadWasher(Guid? washerId)
        {
            if (!washerId.HasValue)
            {
                return false;
            }

            // The id is looked up in the last fetched list, not on the server. A washer absent
            // from that list therefore cannot be loaded or unloaded.
            var washer = this.Washers.Where(w => w.Id == washerId.Value).FirstOrDefault();
            // should not load/unload washer if out of service or being loaded or finished
            return washer != null && !washer.OutOfService && washer.NoOfActiveSessions == 0 && washer.Status != TrackedEntityStatusEnum.Finished;
        }

        public void LoadUnloadWasher(Guid? washerId)
        {
            if (!washerId.HasValue)
            {
                return;
            }

            // The method is public and can be called without going through the command, so the
            // rule is enforced again here. A disallowed washer throws.
            if (!this.CanLoadUnloadWasher(washerId))
            {
                throw new InvalidOperationException();
            }

            // This is a blocking lookup of the latest header for the washer. The checks below use
            // that fresh entity rather than the list entry.
            WasherHeaderResponse washerLookupResponse =
                this.DataService
                    .DispatchRequest<GetWasherHeaderRequest, WasherHeaderResponse>(new GetWasherHeaderRequest() { EntityId = washerId.Value });

            // if response successful and button click not abort
            if (washerLookupResponse.Entity != null && this.AcceptButtonClick(washerLookupResponse.Entity))
            {
                // This is computed over the whole board: it is true if at least one listed washer
                // has the Tunnel type.
                bool washerTunnel = this.Washers.Any(x => x.TypeEnum == LookupNameEnum.Tunnel);

                var showLoadUnloadEvent = this.EventAggregator.GetEvent<ShowLoadUnloadEvent>();

                // The previous subscription is removed first, so the handler is registered only
                // once before the service raises the event. Without this, a second confirmation
                // could be raised for each extra subscription.
                if (this.subscriptionToken != null)
                {
                    showLoadUnloadEvent.Unsubscribe(this.subscriptionToken);
                }

                this.subscriptionToken = showLoadUnloadEvent.Subscribe(this.OnShowConfirmation);

                this._washerLoadUnloadService.LoadUnloadWasher(washerLookupResponse.Entity, washerTunnel);
            }
        }

        #region Notification Interaction

        // confirmation through interaction
        private void OnShowConfirmation(ShowLoadUnloadEventArgs e)
        {
            // Subscribed while the board is shown, so the scan box's washers get the choice too.
            var notification =
                new LoadUnloadConfirmation()
                {
                    Title = e.Title,
                    Content = e.Content,
                    LoadButtonCaption = e.LoadCaption,
                    UnloadButtonCaption = e.UnloadCaption,
                    CancelButtonCaption = e.CancelCaption
                };

            // When the view finishes the interaction, the notification's ReturnValue is passed
            // back through the callback supplied with the event.
            this._loadUnloadConfirmInteractionRequest.Raise(notification, confirmation => e.CallbackWithConfirmation.Invoke(notification.ReturnValue));
        }

        #endregion

        // false if button press is equal to abort, true if load/unload
        private bool AcceptButtonClick(WasherHeaderDTO washer)
        {
            // For an aborted washer the click does nothing: no subscription is made and the
            // service is not called.
            if (washer.Status == TrackedEntityStatusEnum.Aborted)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            this._refreshRate = this.SettingService.GetSystemSettingInteger(SystemSettingEnum.WashersRefreshRate);

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            this.EventAggregator.GetEvent<WasherLoadUpdatedEvent>().Subscribe(this.OnWasherLoadChanged);
            this.EventAggregator.GetEvent<WasherChangedEvent>().Subscribe(this.OnWasherChanged);
            this.EventAggregator.GetEvent<RefreshTimerControlEvent>().Subscribe(this.RefreshTimerControl);
            // The token is stored here, so the first load/unload click replaces this subscription
            // instead of adding a second one.
            this.subscriptionToken = this.EventAggregator.GetEvent<ShowLoadUnloadEvent>().Subscribe(this.OnShowConfirmation);

            this.RefreshTimerStart();
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            this.EventAggregator.GetEvent<WasherLoadUpdatedEvent>().Unsubscribe(this.OnWasherLoadChanged);
            this.EventAggregator.GetEvent<WasherChangedEvent>().Unsubscribe(this.OnWasherChanged);
            this.EventAggregator.GetEvent<RefreshTimerControlEvent>().Unsubscribe(this.RefreshTimerControl);
            this.EventAggregator.GetEvent<ShowLoadUnloadEvent>().Unsubscribe(this.OnShowConfirmation);

            // The timer is stopped so a hidden board does not keep polling. The timer object is
            // kept for the next activation.
            this.RefreshTimerStop();
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // The first load runs in the foreground (background false), while timer refreshes pass
            // true.
            this.GetAllActiveWashers(false);
        }

        private void GetAllActiveWashers(bool background)
        {
            // The timer is stopped during the request so a tick cannot start an overlapping fetch.
            // The reply callback restarts it.
            this.RefreshTimerStop();

            this.DataService.DispatchRequest<GetAllWasherRequest, WasherListResponse>(
                background,
                new GetAllWasherRequest(),
                response =>
                {
                    this.Washers = new ObservableCollection<WasherHeaderDTO>(response.Entities);
                    // A reply that arrives after the board was hidden leaves the timer stopped.
                    if (this.IsActive)
                        this.RefreshTimerStart();
                });
        }

        /// <summary>
        /// Both washer events ignore their payload and refetch the whole list in the foreground.
        /// </summary>
        private void OnWasherLoadChanged(WasherLoadDTO washer)
        {
            this.GetAllActiveWashers(false);
        }

        private void OnWasherChanged(WasherFullDTO washer)
        {
            this.GetAllActiveWashers(false);
        }

        private void RefreshWashers()
        {
            this.GetAllActiveWashers(true);
        }

        private void RefreshTimerStart()
        {
            if (this._refreshTimer == null)
            {
                this._refreshTimer = this.TimerService.Create(this._refreshRate * 1000, this.RefreshWashers);
            }

            // This guard means that repeated starts from activation, reply callbacks and the
            // control event do not restart a timer that is already running.
            if (!this._refreshTimer.IsRunning())
            {
                this._refreshTimer.Start();
            }
        }

        private void RefreshTimerStop()
        {
            if (this._refreshTimer != null)
            {
                this._refreshTimer.Stop();
            }
        }

        private void RefreshTimerControl(RefreshTimerControlEnum type)
        {
            // Any value other than Stop restarts the timer and triggers an immediate background
            // refresh. That refresh stops the timer again until its reply arrives.
            if (type == RefreshTimerControlEnum.Stop)
            {
                this.RefreshTimerStop();
            }
            else
            {
                this.RefreshTimerStart();
                this.RefreshWashers();
            }
        }

    }
}

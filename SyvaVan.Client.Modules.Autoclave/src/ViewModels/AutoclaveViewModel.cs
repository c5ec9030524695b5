/*
 * Shows the list of autoclaves, keeps it current with a periodic timer and with reloads driven by
 * events, and lets the user start loading or unloading one. Every reload goes through
 * GetAllActiveAutoclaves, which stops the timer, replaces the Autoclaves collection when the reply
 * arrives, and restarts the timer only while the view is active. The refresh rate is read on
 * navigation. Event subscriptions and the timer start on activation and end on deactivation, and
 * InitViewData does the first foreground load. LoadUnloadAutoclave checks the cached list, then
 * rechecks a freshly fetched header before handing it to the load/unload service.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Autoclave.Events;
using SyvaVan.Client.Modules.Autoclave.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    [Export(typeof(IAutoclaveViewModel))]
    public class AutoclaveViewModel : NavigationAwareViewModel, IAutoclaveViewModel
    {
        /// <summary>
        /// Created on the first start and then reused; deactivation only stops it, so later
        /// activations restart the same instance with the interval it was built with.
        /// </summary>
        private TimerInstance _refreshTimer;
        /// <summary>
        /// Read from system settings on each navigation and multiplied by 1000 when the timer is
        /// created, so a setting of 15 gives 15000; a value read on a later navigation does not
        /// change an existing timer.
        /// </summary>
        private int _refreshRate;

        private ObservableCollection<AutoclaveHeaderDTO> _autoclaves;
        private DelegateCommand<Guid?> _loadUnloadAutoclaveCommand;
        private readonly IAutoclaveLoadUnloadService _autoclaveLoadUnloadService;

        [ImportingConstructor]
        public AutoclaveViewModel(IAutoclaveLoadUnloadService autoclaveLoadUnloadService)
        {
            // The command's can-execute test is CanLoadUnloadAutoclave, which checks against the
            // cached Autoclaves list.
            _loadUnloadAutoclaveCommand = new DelegateCommand<Guid?>(LoadUnloadAutoclave, CanLoadUnloadAutoclave);
            _autoclaveLoadUnloadService = autoclaveLoadUnloadService;
        }

        public ObservableCollection<AutoclaveHeaderDTO> Autoclaves
        {
            get { return _autoclaves; }
            set
            {
                if (_autoclaves != value)
                {
                    _autoclaves = value;
                    RaisePropertyChanged(() => Autoclaves);
                }
            }
        }

        public DelegateCommand<Guid?> LoadUnloadAutoclaveCommand
        {
            get { return _loadUnloadAutoclaveCommand; }
        }

        /// <summary>
        /// Allowed only for an id found in the cached list whose autoclave is in service, has no
        /// active sessions and is not in a running cycle; a null id or one missing from the list
        /// gives false.
        /// </summary>
        public Boolean CanLoadUnloadAutoclave(Guid? autoclaveId)
        {
            if (!autoclaveId.HasValue)
            {
                return false;
            }

            var autoclave = Autoclaves.Where(w => w.Id == autoclaveId.Value).FirstOrDefault();
            return autoclave != null &&
                   !autoclave.OutOfService &&
                   autoclave.NoOfActiveSessions == 0 &&
                   autoclave.Status != TrackedEntityStatusEnum.AutoclaveInProgress;
        }

        public void LoadUnloadAutoclave(Guid? autoclaveId)
        {
            if (!autoclaveId.HasValue)
            {
                return;
            }

            // A null id simply does nothing, but a non-null id that the cached list does not allow
            // throws.
            if (!CanLoadUnloadAutoclave(autoclaveId))
            {
                throw new InvalidOperationException();
            }

            // The header is fetched again synchronously so the decision below uses the server's
            // current state rather than the possibly older list.
            var response = DataService.DispatchRequest<GetAutoclaveHeaderRequest, AutoclaveHeaderResponse>(new GetAutoclaveHeaderRequest { EntityId = autoclaveId.Value });

            // A cycle may have started since the list was loaded, so the fresh status is
            // rechecked; a missing entity or a running cycle skips the service call without any
            // error.
            if (response.Entity != null &&
                AcceptButtonClick(response.Entity))
            {
                _autoclaveLoadUnloadService.LoadUnloadAutoclave(response.Entity);
            }
        }

        private Boolean AcceptButtonClick(AutoclaveHeaderDTO autoclave)
        {
            // Return false if an cycle starts
            return autoclave.Status != TrackedEntityStatusEnum.AutoclaveInProgress;
        }

        /// <summary>
        /// Handle Autoclave Load changed event
        /// </summary>
        /// <param name="pack">The Autoclave Load</param>
        private void OnAutoclaveLoadChanged(AutoclaveLoadDTO pack)
        {
            // Load and cycle change events trigger an immediate foreground reload instead of
            // waiting for the next tick; the payload is not used.
            GetAllActiveAutoclaves(background: false);
        }

        /// <summary>
        /// Handle Autoclave cycle changed event
        /// </summary>
        /// <param name="pack">The Autoclave Cycle</param>
        private void OnAutoclaveCycleChanged(AutoclaveFullDTO pack)
        {
            GetAllActiveAutoclaves(background: false);
        }

        /// <summary>
        /// Start the Autoclaves refresh timer
        /// </summary>
        private void RefreshTimerStart()
        {
            // The timer is built lazily, using whatever refresh rate navigation has stored by
            // then.
            if (_refreshTimer == null)
            {
                _refreshTimer = TimerService.Create(_refreshRate * 1000, RefreshAutoclaves);
            }

            if (!_refreshTimer.IsRunning())
            {
                _refreshTimer.Start();
            }
        }

        /// <summary>
        /// Stop the Autoclaves refresh timer
        /// </summary>
        private void RefreshTimerStop()
        {
            if (_refreshTimer != null)
            {
                _refreshTimer.Stop();
            }
        }

        /// <summary>
        /// Refresh Timer Control
        /// </summary>
        /// <param name="type">Type to apply to the timer</param>
        private void RefreshTimerControl(RefreshTimerControlEnum type)
        {
            // Any value other than Stop starts the timer and reloads at once; that reload stops
            // the timer again until its reply arrives.
            if (type == RefreshTimerControlEnum.Stop)
            {
                RefreshTimerStop();
            }
            else
            {
                RefreshTimerStart();
                RefreshAutoclaves();
            }
        }

        private void RefreshAutoclaves()
        {
            GetAllActiveAutoclaves(background: true);
        }

        /// <summary>
        /// Get all active autoclaves based on configured refresh rate
        /// </summary>
        private void GetAllActiveAutoclaves(Boolean background)
        {
            // Stopping first keeps another tick from firing while this request is outstanding; the
            // callback restarts it.
            RefreshTimerStop();

            // Timer ticks pass true, while event-driven and initial loads pass false; the flag is
            // handed straight to DispatchRequest.
            DataService.DispatchRequest<GetAllAutoclaveRequest, AutoclaveListResponse>(background, new GetAllAutoclaveRequest(), response =>
            {
                // A new collection instance always differs from the current one, so the setter
                // raises the change notification for every reply.
                Autoclaves = new ObservableCollection<AutoclaveHeaderDTO>(response.Entities);
                // A reply that arrives after the board was hidden leaves the timer stopped.
                if (IsActive)
                    RefreshTimerStart();
            });
        }

        /// <summary>
        /// The refresh rate is stored before the base navigation handling runs.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            //Get refresh rate
            _refreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.ModuleAutoclaveRefresh);

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // Subscribe to events
            EventAggregator.GetEvent<AutoclaveLoadUpdatedEvent>().Subscribe(OnAutoclaveLoadChanged);
            EventAggregator.GetEvent<AutoclaveChangedEvent>().Subscribe(OnAutoclaveCycleChanged);
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Subscribe(RefreshTimerControl);

            // Only the timer is started here; this method requests no reload itself.
            RefreshTimerStart();
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            // Unsubscribe to events
            EventAggregator.GetEvent<AutoclaveLoadUpdatedEvent>().Unsubscribe(OnAutoclaveLoadChanged);
            EventAggregator.GetEvent<AutoclaveChangedEvent>().Unsubscribe(OnAutoclaveCycleChanged);
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Unsubscribe(RefreshTimerControl);

            // With the handlers unsubscribed and the timer stopped, neither events nor ticks
            // reload the list while the view is inactive.
            RefreshTimerStop();
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // The first load runs in the foreground and, once answered, starts the timer if the
            // view is active.
            GetAllActiveAutoclaves(background: false);
        }
    }
}

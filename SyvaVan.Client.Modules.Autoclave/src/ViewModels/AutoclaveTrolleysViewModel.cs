/*
 * Keeps a display list of autoclave trolleys current while its view is active, and lets the user
 * load or unload a trolley that is free. The whole list is fetched on first view setup, on each
 * trolley load-updated event and on each timer tick. Every fetch stops the refresh timer, and the
 * response restarts it only while the view is active. Activation subscribes to both events and
 * starts the timer, and deactivation undoes both.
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
using SyvaVan.Client.Modules.Autoclave.Events;
using SyvaVan.Client.Modules.Autoclave.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    [Export(typeof(IAutoclaveTrolleysViewModel))]
    public class AutoclaveTrolleysViewModel : NavigationAwareViewModel, IAutoclaveTrolleysViewModel
    {
        #region Fields

        /// <summary>
        /// Created on the first start and then reused; it is stopped and restarted around each
        /// fetch rather than recreated.
        /// </summary>
        private TimerInstance _refreshTimer;
        /// <summary>
        /// Refresh period in seconds, read from system settings on navigation and multiplied by
        /// 1000 when the timer is created.
        /// </summary>
        private int _refreshRate;
        /// <summary>
        /// Set on activation and cleared on deactivation; the fetch callback checks it, so a
        /// response arriving after deactivation leaves the timer stopped.
        /// </summary>
        private bool _isViewActive;

        private ObservableCollection<AutoclaveTrolleyHeaderDTO> _autoclaveTrolleys;
        private readonly DelegateCommand<Guid?> _loadUnloadAutoclaveTrolleyCommand;

        #endregion Fields

        #region Dependencies

        private readonly IAutoclaveTrolleyLoadUnloadService _autoclaveTrolleyLoadUnloadService;

        [ImportingConstructor]
        public AutoclaveTrolleysViewModel(IAutoclaveTrolleyLoadUnloadService autoclaveTrolleyLoadUnloadService)
        {
            // The can-execute check runs against the current list, so the command is disabled for
            // an id that is absent or busy.
            _loadUnloadAutoclaveTrolleyCommand = new DelegateCommand<Guid?>(LoadUnloadAutoclaveTrolley, CanLoadUnloadAutoclaveTrolley);

            _autoclaveTrolleyLoadUnloadService = autoclaveTrolleyLoadUnloadService;
        }

        #endregion Dependencies

        #region Properties

        #region List of AutoclaveTrolleys Property

        /// <summary>
        /// Gets or sets the collection of AutoclaveTrolleys.
        /// </summary>
        public ObservableCollection<AutoclaveTrolleyHeaderDTO> AutoclaveTrolleys
        {
            get => _autoclaveTrolleys;
            set
            {
                if (_autoclaveTrolleys != value)
                {
                    _autoclaveTrolleys = value;
                    RaisePropertyChanged(() => AutoclaveTrolleys);
                }
            }
        }

        #endregion List of AutoclaveTrolleys Property

        #endregion Properties

        #region Commands

        #region LoadUnloadAutoclaveTrolleyCommand Property

        public DelegateCommand<Guid?> LoadUnloadAutoclaveTrolleyCommand => _loadUnloadAutoclaveTrolleyCommand;

        public bool CanLoadUnloadAutoclaveTrolley(Guid? autoclaveTrolleyId)
        {
            if (autoclaveTrolleyId == null) return false;
            var autoclaveTrolley = AutoclaveTrolleys.Where(w => w.Id == autoclaveTrolleyId.Value).FirstOrDefault();
            // A trolley qualifies only when it is in the list, is neither in the autoclave nor
            // autoclaving, and has no active sessions; for example, NoOfActiveSessions 1 refuses
            // it whatever its status.
            return autoclaveTrolley != null && autoclaveTrolley.Status != TrackedEntityStatusEnum.AutoclaveTrolleyInAutoClave && autoclaveTrolley.Status != TrackedEntityStatusEnum.AutoclaveTrolleyAutoClaving && autoclaveTrolley.NoOfActiveSessions == 0;
        }

        public void LoadUnloadAutoclaveTrolley(Guid? autoclaveTrolleyId)
        {
            // Repeats the can-execute check because this public method can be called without the
            // command; an id that fails the check throws instead of being ignored.
            if (!CanLoadUnloadAutoclaveTrolley(autoclaveTrolleyId))
                throw new InvalidOperationException();

            var autoclaveTrolleyToLoadUnload = AutoclaveTrolleys.Where(a => a.Id == autoclaveTrolleyId.Value).FirstOrDefault();

            if (autoclaveTrolleyToLoadUnload != null)
                _autoclaveTrolleyLoadUnloadService.LoadUnloadAutoclaveTrolley(autoclaveTrolleyToLoadUnload);
        }

        #endregion LoadUnloadAutoclaveTrolleyCommand Property

        #endregion Commands

        #region Overrides

        #region OnNavigatedToView override

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Stored on every navigation, but only the value present when the timer is first
            // created sets its period; an existing timer keeps its interval.
            _refreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.AutoclaveTrolleyRefreshRateDisplayBoardSeconds);
            base.OnNavigatedToView(navigationContext, callback);
        }

        #endregion OnNavigatedToView override

        #region OnViewActivated override

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            
            // Paired with the unsubscriptions in OnViewDeactivated, so these handlers run only
            // while the view is active.
            EventAggregator.GetEvent<AutoclaveTrolleyLoadUpdatedEvent>().Subscribe(OnTrolleyChanged);
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Subscribe(RefreshTimerControl);
            _isViewActive = true;
            RefreshTimerStart();
        }

        #endregion OnViewActivated override

        #region OnViewDeactivated override

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            EventAggregator.GetEvent<AutoclaveTrolleyLoadUpdatedEvent>().Unsubscribe(OnTrolleyChanged);
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Unsubscribe(RefreshTimerControl);
            _isViewActive = false;
            RefreshTimerStop();
        }

        #endregion OnViewDeactivated override

        #region InitViewData override

        protected override void InitViewData()
        {
            base.InitViewData();

            // The initial load is a foreground request (background false), unlike timer ticks.
            GetAllActiveAutoclaveTrolleys(false);
        }

        #endregion InitViewData override

        #endregion Overrides

        #region Methods

        private void GetAllActiveAutoclaveTrolleys(bool background)
        {
            // Keeps ticks from firing while a request is outstanding; the response restarts the
            // timer, so the next tick counts from when data arrived.
            RefreshTimerStop();

            DataService.DispatchRequest<GetAllAutoclaveTrolleyRequest, AutoclaveTrolleyListResponse>(background,
                new GetAllAutoclaveTrolleyRequest(),
                response =>
                {
                    AutoclaveTrolleys =
                        new ObservableCollection<AutoclaveTrolleyHeaderDTO>(response.Entities);

                    if (_isViewActive)
                        RefreshTimerStart();
                });
        }

        #region Refresh Methods

        private void OnTrolleyChanged(AutoclaveTrolleyLoadDTO autoclavetrolley)
        {
            // The payload is ignored; any load update triggers a full foreground reload.
            GetAllActiveAutoclaveTrolleys(false);
        }

        #region OnRefreshTimerTick Method

        private void RefreshTrolleys()
        {
            GetAllActiveAutoclaveTrolleys(true);
        }

        #endregion OnRefreshTimerTick Method

        #region RefreshTimerStart Method

        private void RefreshTimerStart()
        {
            // With a setting of 30, the timer is created with 30 * 1000 = 30000.
            if (_refreshTimer == null)
                _refreshTimer = TimerService.Create(_refreshRate * 1000, RefreshTrolleys);

            if (!_refreshTimer.IsRunning())
                _refreshTimer.Start();
        }

        #endregion RefreshTimerStart Method

        #region RefreshTimerStop Method

        private void RefreshTimerStop()
        {
            // Null before the first start, in which case there is nothing to stop.
            if (_refreshTimer != null)
                _refreshTimer.Stop();
        }

        #endregion RefreshTimerStop Method

        #region RefreshTimerControl Method

        private void RefreshTimerControl(RefreshTimerControlEnum type)
        {
            if (type == RefreshTimerControlEnum.Pause)
            {
                RefreshTimerStop();
            }
            else
            {
                RefreshTimerStart();
                // Resuming also fetches at once; that fetch stops the just-started timer and
                // restarts it when the response arrives.
                RefreshTrolleys();
            }
        }

        #endregion RefreshTimerControl Method

        #endregion Refresh Methods

        #endregion Methods
    }
}

/*
 * Shows all storage cabinets and keeps the list current. It reloads when view data is first set
 * up, when StorageCabinetLoadUpdatedEvent is published, and on a timer while the view is active.
 * The timer is stopped during each reload and restarted only if the view is still active, so timed
 * reloads don't overlap. The load/unload command is enabled per cabinet by CanLoadUnloadCabinet.
 * For a cabinet that isn't loaded, it opens the load popup behind an operator scan.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.StorageCabinet.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Responses.StorageCabinet;
using SyvaVan.Common.TransferObjects.StorageCabinet;
using Microsoft.Practices.Prism;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    [Export(typeof(IStorageCabinetViewModel))]
    public class StorageCabinetViewModel : NavigationAwareViewModel, IStorageCabinetViewModel
    {
        #region Variables

        /// <summary>
        /// Created on the first start with the rate read at that time; later changes to the rate
        /// don't reach a timer that already exists.
        /// </summary>
        private TimerInstance _refreshTimer;
        /// <summary>
        /// Read from settings in milliseconds each time the view is navigated to.
        /// </summary>
        private int _refreshRate;
        private ObservableCollection<StorageCabinetHeaderDTO> _storageCabinets;
        private readonly DelegateCommand<Guid?> _loadUnloadStorageCabinetCommand;

        #endregion


        #region Constructors

        [ImportingConstructor]
        public StorageCabinetViewModel()
        {
            _loadUnloadStorageCabinetCommand = new DelegateCommand<Guid?>(LoadUnloadCabinet, CanLoadUnloadCabinet);
        }

        #endregion

        #region Properties

        public ObservableCollection<StorageCabinetHeaderDTO> StorageCabinets
        {
            get { return _storageCabinets; }
            set
            {
                if (_storageCabinets != value)
                {
                    _storageCabinets = value;
                    RaisePropertyChanged(() => StorageCabinets);
                }
            }
        }

        public DelegateCommand<Guid?> LoadUnloadStorageCabinetCommand
        {
            get { return _loadUnloadStorageCabinetCommand; }
        }

        #endregion


        #region IStorageCabinetViewModel Members

        /// <summary>
        /// Refuses when there is no id, when the id isn't in the current list, or when the cabinet
        /// is out of service, has any active sessions or failed an extra process. For example, a
        /// cabinet in service with NoOfActiveSessions 1 gives false.
        /// </summary>
        public Boolean CanLoadUnloadCabinet(Guid? cabinetId)
        {
            //if cabinet not selected -> can't load/unload
            if (!cabinetId.HasValue) { return false; }

            //if selected cabinet not doesn't exist -> can't do
            StorageCabinetHeaderDTO cabinetHeader = StorageCabinets.Where(w => w.Id == cabinetId.Value).FirstOrDefault();
            if (cabinetHeader == null) { return false; }

            //if cabinet outofservice -> can't do
            if (cabinetHeader.OutOfService) { return false; }

            //if cabinet has active sessions -> can't do
            if (cabinetHeader.NoOfActiveSessions != 0) { return false; }

            //if cabinet failed extra process -> can't do
            if (cabinetHeader.Status == TrackedEntityStatusEnum.StorageCabinetExtraProcessFail) { return false; }

            return true;
        }

        public void LoadUnloadCabinet(Guid? cabinetId)
        {
            // A call that skips the command's guard gets an exception rather than a silent no-op.
            if (!CanLoadUnloadCabinet(cabinetId))
            {
                throw new InvalidOperationException();
            }

            //if selected cabinet not doesn't exist -> can't do
            StorageCabinetHeaderDTO cabinetHeader = StorageCabinets.Where(w => w.Id == cabinetId.Value).FirstOrDefault();
            if (cabinetHeader == null) { return; }

            // Only a cabinet not in StorageCabinetLoaded status leads to navigation; for a loaded
            // cabinet the method returns without doing anything.
            if (AcceptButtonClick(cabinetHeader))
            {
                // go to load/unload page
                UriQuery query = new UriQuery();
                // The cabinet id reaches the load view as the "id" query parameter.
                query.Add("id", cabinetHeader.Id.ToString());

                // The popup is opened through an operator scan with StorageCabinetLoadConfigurable
                // as the permission passed in.
                NavigateToViewWithOperatorScan("PopupRegion", "StorageCabinetLoadView", new PermissionEnum[] { PermissionEnum.StorageCabinetLoadConfigurable }, query, null, false);
            }
        }

        #endregion

        private Boolean AcceptButtonClick(StorageCabinetHeaderDTO cabinet)
        {
            if (cabinet.Status == TrackedEntityStatusEnum.StorageCabinetLoaded)
            {
                return false; //unload
            }

            return true; //load
        }

        #region INavigationAware members

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Read before the base call so the value is in place for anything the base navigation
            // triggers.
            _refreshRate = SettingService.GetSystemSettingInteger(SystemSettingEnum.WwCabinetRefreshRateMilliseconds);
            base.OnNavigatedToView(navigationContext, callback);
        }

        #endregion

        #region ViewModelActive

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // Subscribing only while the view is active, and unsubscribing on deactivation, keeps
            // saves made elsewhere from reloading a hidden list.
            EventAggregator.GetEvent<StorageCabinetLoadUpdatedEvent>().Subscribe(OnStorageCabinetLoadChanged);

            RefreshTimerStart();
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            EventAggregator.GetEvent<StorageCabinetLoadUpdatedEvent>().Unsubscribe(OnStorageCabinetLoadChanged);

            RefreshTimerStop();
        }
        #endregion ViewModelActive

        #region Base Overrides

        protected override void InitViewData()
        {
            base.InitViewData();

            GetAllActiveStorageCabinets();
        }

        #endregion

        #region Data Operations

        /// <summary>
        /// Timer ticks pass background true, while the first load and event reloads run in the
        /// foreground. Stopping the timer first keeps ticks from firing while a request is still
        /// out.
        /// </summary>
        private void GetAllActiveStorageCabinets(Boolean background = false)
        {
            RefreshTimerStop();

            DataService.DispatchRequest<GetAllStorageCabinetRequest, StorageCabinetListResponse>(background, new GetAllStorageCabinetRequest(), response =>
            {
                StorageCabinets = new ObservableCollection<StorageCabinetHeaderDTO>(response.Entities);
                // A reply that arrives after the board was hidden leaves the timer stopped.
                if (IsActive)
                    RefreshTimerStart();
            });
        }

        private void OnStorageCabinetLoadChanged(StorageCabinetLoadDTO dto)
        {
            GetAllActiveStorageCabinets();
        }

        private void RefreshStorageCabinets()
        {
            GetAllActiveStorageCabinets(true);
        }

        #endregion

        #region Timer Event

        private void RefreshTimerStart()
        {
            // Creation is lazy, and the IsRunning check below keeps Start from being called on a
            // timer that is already running.
            if (_refreshTimer == null)
            {
                // The setting is in milliseconds, the unit the timer takes.
                _refreshTimer = TimerService.Create(_refreshRate, RefreshStorageCabinets);
            }

            if (!_refreshTimer.IsRunning())
            {
                _refreshTimer.Start();
            }

        }

        private void RefreshTimerStop()
        {
            // Stop is skipped while no timer exists yet, for example if deactivation or a reload
            // comes before the first start.
            if (_refreshTimer != null)
            {
                _refreshTimer.Stop();

            }
        }

        /// <summary>
        /// Disable stops the timer; any other value restarts it and reloads at once in the
        /// background.
        /// </summary>
        private void RefreshTimerControl(RefreshTimerControlEnum type)
        {
            if (type == RefreshTimerControlEnum.Disable)
            {
                RefreshTimerStop();
            }
            else
            {
                RefreshTimerStart();
                RefreshStorageCabinets();
            }

        }

        #endregion
    }
}

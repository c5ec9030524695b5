/*
 * Shows the packs from a wash area arrival scan for confirmation and reports the operator's choice
 * through ArrivalConfirmPacksEvent. On navigation it takes the result DTO from the region context,
 * stores it in data and builds one PackViewModel row per scanned pack. The title, the reference
 * fields and whether the Receive All button shows all come from that same DTO. Receive All
 * publishes the DTO and navigates back, cancel publishes null, and deactivation empties the rows
 * and swaps data for a blank DTO. KeepAlive = false makes Prism remove the view from its region
 * when it is deactivated.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Washer.Events;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using log4net;
using System.Reflection;
using System;

namespace SyvaVan.Client.Modules.Washer.ViewModels
{
    [Export(typeof(IArrivalConfirmPacksViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ArrivalConfirmPacksViewModel : NavigationAwareViewModel, IArrivalConfirmPacksViewModel
    {
        #region private fields

        private readonly ObservableCollection<PackViewModel> _packs;
        private DelegateCommand _receiveCommand;

        /// <summary>
        /// Result DTO taken from the region context; ReceiveAll publishes this same object, packs
        /// whose status is Fail included.
        /// </summary>
        private WashAreaArrivalBulkPackAddResultDTO data;
        #endregion

        #region constructor

        [ImportingConstructor]
        public ArrivalConfirmPacksViewModel(ILookupsDataService dataService)
        {
            _packs = new ObservableCollection<PackViewModel>();
            _receiveCommand = new DelegateCommand(ReceiveAll);
        }

        #endregion

        #region view interface properties

        public DelegateCommand ReceiveCommand { get { return _receiveCommand; } }

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(() => Title);
                }
            }
        }

        public ObservableCollection<PackViewModel> Packs { get { return _packs; } }

        private string _referenceCode;
        public string ReferenceCode
        {
            get { return _referenceCode; }
            set
            {
                if (_referenceCode != value)
                {
                    _referenceCode = value;
                    RaisePropertyChanged(() => ReferenceCode);
                }
            }
        }

        private string _referenceLabel;
        public string ReferenceLabel
        {
            get { return _referenceLabel; }
            set
            {
                if (_referenceLabel != value)
                {
                    _referenceLabel = value;
                    RaisePropertyChanged(() => ReferenceLabel);
                }
            }
        }

        private bool _showReceiveAllButton;
        public bool ShowReceiveAllButton
        {
            get { return _showReceiveAllButton; }
            set
            {
                if (value != _showReceiveAllButton)
                {
                    _showReceiveAllButton = value;
                    RaisePropertyChanged(() => ShowReceiveAllButton);
                }
            }
        }

        #endregion

        #region view interface methods

        /// <summary>
        /// Publishes before GoBack; the deactivation that follows calls ClearData, which only
        /// reassigns the field, so the object subscribers received keeps its contents.
        /// </summary>
        public void ReceiveAll()
        {
            EventAggregator.GetEvent<ArrivalConfirmPacksEvent>().Publish(data);
            GoBack();
        }
        #endregion

        #region IRegionMemberLifetime

        /// <summary>
        /// Clears rows first so a repeat navigation does not append to the old list; data must be
        /// set before InitPacks, which dereferences it, so a null DTO from the region context
        /// throws there.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _packs.Clear();

            this.data = GetDataFromRegionContext<WashAreaArrivalBulkPackAddResultDTO>();
            InitPacks();

            base.OnNavigatedToView(navigationContext, callback);
        }

        private void InitPacks()
        {
            ReferenceCode = data.ReferenceCode;
            // A colon is appended for display, e.g. a label of "Tray" becomes "Tray:"; a null
            // label gives just ":".
            ReferenceLabel = data.ReferenceLabel + ":";
            // Type is concatenated through its string form, e.g. a Type printing as Scan gives
            // "Confirm Delivery Of Items By Scan".
            Title = "Confirm Delivery Of Items By " + data.Type;
            // Every entry becomes a row, failed ones included; PacksWithScanStatus must not be
            // null or the loop throws.
            foreach (ScanPackWashAreaArrivalDTO validPack in data.PacksWithScanStatus)
            {
                _packs.Add(new PackViewModel(validPack));
            }

            // The button shows when at least one row has a status other than Fail; an empty or
            // all-failed list hides it.
            if (_packs.Any(x => x.IsValid))
                ShowReceiveAllButton = true;
            else
                ShowReceiveAllButton = false;
        }

        /// <summary>
        /// Null rather than the DTO is how subscribers tell a cancel apart from ReceiveAll.
        /// </summary>
        protected override void OnCancelButtonSelected()
        {
            EventAggregator.GetEvent<ArrivalConfirmPacksEvent>().Publish(null);
            base.OnCancelButtonSelected();
        }

        /// <summary>
        /// Clears rows and data whenever the view is deactivated, whatever action led away from it.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            ClearData();
            base.OnViewDeactivated();
        }

        private void ClearData()
        {
            _packs.Clear();
            // Reset to an empty DTO, not null; a ReceiveAll run after this would publish that
            // empty object.
            data = new WashAreaArrivalBulkPackAddResultDTO();
        }

        #endregion

        #region inner classes

        /// <summary>
        /// Read-only row over one scan result; each property reads through to the DTO on every
        /// access and raises no change notifications.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly ScanPackWashAreaArrivalDTO _pack;
            public PackViewModel(ScanPackWashAreaArrivalDTO model)
            {
                _pack = model;
            }

            public ScanPackWashAreaArrivalDTO ValidPack { get { return _pack; } }

            /// <summary>
            /// Any status except Fail counts as valid, so every other status value counts toward
            /// showing Receive All.
            /// </summary>
            public bool IsValid { get { return _pack.Status != ScanStatusEnum.Fail; } }

            public string PackItemType { get { return _pack.Pack.PackItemType; } }
            public string UniqueCode { get { return _pack.Pack.UniqueCode; } }
            public string UserCode { get { return _pack.Pack.UserCode; } }
            public string GIAI { get { return _pack.Pack.GIAI; } }
            public string Description { get { return _pack.Pack.Description; } }
            public int Quantity { get { return _pack.Pack.Quantity; } }
            public PackPriorityEnum CurrentPackPriority { get { return _pack.Pack.CurrentPriority; } }
            public string Information { get { return _pack.Information; } }
            public ScanStatusEnum Result { get { return _pack.Status; } }
        }
        #endregion
    }
}

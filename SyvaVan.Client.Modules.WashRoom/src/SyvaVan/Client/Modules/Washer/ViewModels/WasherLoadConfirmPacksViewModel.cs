/*
 * Shows packs scanned for loading into a washer for confirmation, then reports the choice through
 * WasherLoadConfirmPacksEvent. On navigation it takes a ScanPackWasherListDTO from the region
 * context and builds rows from its loaded packs followed by its failed packs. Receive All
 * publishes the stored DTO and then navigates back, cancel publishes null, and deactivation
 * empties the rows and replaces data with a blank DTO. Rows carry an instrument count instead of a
 * priority and leave Information empty for accepted packs.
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
    [Export(typeof(IWasherLoadConfirmPacksViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WasherLoadConfirmPacksViewModel : NavigationAwareViewModel, IWasherLoadConfirmPacksViewModel
    {
        #region private fields

        private readonly ObservableCollection<PackViewModel> _packs;
        private DelegateCommand _receiveCommand;

        /// <summary>
        /// Held from navigation until deactivation; ReceiveAll publishes it whole, failed packs
        /// included.
        /// </summary>
        private ScanPackWasherListDTO data;
        #endregion

        #region constructor

        [ImportingConstructor]
        public WasherLoadConfirmPacksViewModel(ILookupsDataService dataService)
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

        public void ReceiveAll()
        {
            // Publishes before GoBack; the deactivation that follows reassigns data, which does
            // not alter the object already published.
            EventAggregator.GetEvent<WasherLoadConfirmPacksEvent>().Publish(data);
            GoBack();
        }
        #endregion

        #region IRegionMemberLifetime

        /// <summary>
        /// Clears rows before reloading; InitPacks dereferences data, so a null DTO from the region
        /// context throws there.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _packs.Clear();

            this.data = GetDataFromRegionContext<ScanPackWasherListDTO>();
            InitPacks();

            base.OnNavigatedToView(navigationContext, callback);
        }

        private void InitPacks()
        {
            ReferenceCode = data.ReferenceCode;
            ReferenceLabel = data.ReferenceLabel + ":";
            // Type is concatenated through its string form, e.g. a Type printing as Scan gives
            // "Load Items By Scan".
            Title = "Load Items By " + data.Type;
            foreach (ScanPackWasherDTO validPack in data.PacksWithQuantity)
            {
                _packs.Add(new PackViewModel(validPack));
            }
            // Failed packs come after all loaded packs in the list and are never valid rows.
            foreach (PackBasicInfoDTO failedPack in data.FailedPacks)
            {
                _packs.Add(new PackViewModel(failedPack));
            }

            // Shows the button only if some loaded pack has a status other than Fail; with only
            // failed packs or none it is hidden.
            if (_packs.Any(x => x.IsValid))
                ShowReceiveAllButton = true;
            else
                ShowReceiveAllButton = false;
        }

        protected override void OnCancelButtonSelected()
        {
            // A null payload marks a cancel for subscribers.
            EventAggregator.GetEvent<WasherLoadConfirmPacksEvent>().Publish(null);
            base.OnCancelButtonSelected();
        }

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
            data = new ScanPackWasherListDTO();
        }
        #endregion

        #region inner classes

        /// <summary>
        /// Row built from either a loaded pack or a failed pack; the other field stays null, and
        /// each display property branches on which one is set.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly ScanPackWasherDTO _validPack;
            private readonly PackBasicInfoDTO _failedPack;
            private readonly ScanStatusEnum _result;
            public PackViewModel(ScanPackWasherDTO model)
            {
                _validPack = model;
                _failedPack = null;
                _result = model.Status;
            }
            public PackViewModel(PackBasicInfoDTO model)
            {
                _failedPack = model;
                _validPack = null;
                _result = ScanStatusEnum.Fail;
            }

            public ScanPackWasherDTO ValidPack { get { return _validPack; } }
            public PackBasicInfoDTO FailedPack { get { return _failedPack; } }

            public bool IsValid
            {
                // Failed-pack rows are never valid; loaded-pack rows are valid unless their Status
                // is Fail.
                get { return _validPack != null ? _validPack.Status != ScanStatusEnum.Fail : false; }
                set { }
            }
            public string PackItemType { get { return _validPack == null ? _failedPack.PackItemType : _validPack.Pack.PackItemType; } }
            public string UniqueCode { get { return _validPack == null ? _failedPack.UniqueCode : _validPack.Pack.UniqueCode; } }
            public string UserCode { get { return _validPack == null ? _failedPack.UserCode : _validPack.Pack.UserCode; } }
            public string GIAI { get { return _validPack == null ? _failedPack.GIAI : _validPack.Pack.GIAI; } }
            public string Description { get { return _validPack == null ? _failedPack.Description : _validPack.Pack.Description; } }
            /// <summary>
            /// For loaded packs the count comes from the scan entry, not its nested Pack.
            /// </summary>
            public int Quantity { get { return _validPack == null ? _failedPack.Quantity : _validPack.Quantity; } }
            /// <summary>
            /// Failed packs report 0 because PackBasicInfoDTO is not read here, so a 0 can mean
            /// either a failed pack or a pack with no instruments.
            /// </summary>
            public long QtyOfInstruments { get { return _validPack == null ? 0 : _validPack.Pack.QtyOfInstruments; } }
            /// <summary>
            /// Loaded packs show an empty string; failed packs show their comment, which may itself
            /// be null.
            /// </summary>
            public string Information { get { return _failedPack == null ? "" : _failedPack.Comment; } }
            public ScanStatusEnum Result { get { return _result; } }
        }
        #endregion
    }
}

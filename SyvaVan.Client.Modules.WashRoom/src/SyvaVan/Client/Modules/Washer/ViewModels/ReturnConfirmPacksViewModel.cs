/*
 * Shows the result of a pack return scan for confirmation and reports the outcome through
 * ReturnConfirmPacksEvent. Navigation loads a ReturnPackResultListDTO from the region context and
 * builds rows from its returned packs, then its failed packs. Each row wraps one of the two DTO
 * kinds. Receive All navigates back first, then publishes the stored DTO and clears local state;
 * cancel publishes null, runs the base cancel and then clears. Deactivation clears nothing here,
 * so rows and data are dropped only by those two actions and by the next navigation.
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
    [Export(typeof(IReturnConfirmPacksViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ReturnConfirmPacksViewModel : NavigationAwareViewModel, IReturnConfirmPacksViewModel
    {
        #region private fields

        /// <summary>
        /// Logger named after this class; every debug call is wrapped in an IsDebugEnabled check,
        /// so the format strings are not built when debug logging is off.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ObservableCollection<PackViewModel> _packs;
        private DelegateCommand _receiveCommand;
        private ReturnPackResultListDTO data;
        #endregion

        #region constructor

        [ImportingConstructor]
        public ReturnConfirmPacksViewModel(ILookupsDataService dataService)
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
            // Computed only for the debug line below; the null guard keeps logging from throwing
            // when no DTO was stored. packQty counts returned packs only, e.g. 3 returned and 1
            // failed logs 3.
            string strID = data != null ? data.Id.ToString() : "data is null";
            int packQty = data != null ? data.PacksWithQuantity.Count : 0;

            if (_log.IsDebugEnabled)
                _log.Debug(string.Format("{0}-{1}-{2}", "Return Confirm Pack" , " ReceiveAll" , "GoBack"));
            // Navigates back before publishing, unlike the arrival and washer-load views; data is
            // still held afterwards because deactivation in this class does not clear it.
            GoBack();
            if (_log.IsDebugEnabled)
                _log.Debug(string.Format("{0}-{1}-{2}-{3}-{4}", "Return Confirm Pack", " ReceiveAll", "Publish",  strID, packQty));
            EventAggregator.GetEvent<ReturnConfirmPacksEvent>().Publish(data);
            // Runs after Publish and only reassigns the field, so the object subscribers received
            // keeps its packs.
            ClearData();
        }
        #endregion

        #region IRegionMemberLifetime

        /// <summary>
        /// Clears old rows before loading; InitPacks dereferences data, so a null DTO from the
        /// region context throws there.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _packs.Clear();

            this.data = GetDataFromRegionContext<ReturnPackResultListDTO>();
            InitPacks();

            base.OnNavigatedToView(navigationContext, callback);
        }

        private void InitPacks()
        {
            ReferenceCode = data.ReferenceCode;
            ReferenceLabel = data.ReferenceLabel + ":";
            // Type is concatenated through its string form, e.g. a Type printing as Scan gives
            // "Return Items By Scan".
            Title = "Return Items By " + data.Type;
            foreach (ReturnPackResultDTO validPack in data.PacksWithQuantity)
            {
                _packs.Add(new PackViewModel(validPack));
            }
            // Failed packs are appended after all returned packs, so they list last, and each
            // becomes a row with Fail status that is never valid.
            foreach (PackBasicInfoDTO failedPack in data.FailedPacks)
            {
                _packs.Add(new PackViewModel(failedPack));
            }

            // Shows the button only if some returned pack has a status other than Fail; with only
            // failed packs or none it is hidden.
            if (_packs.Any(x => x.IsValid))
                ShowReceiveAllButton = true;
            else
                ShowReceiveAllButton = false;
        }

        protected override void OnCancelButtonSelected()
        {
            if (_log.IsDebugEnabled)
                _log.Debug(string.Format("{0}-{1}-{2}", "Return Confirm Pack" , " OnCancelButtonSelected" , "Publish"));
            EventAggregator.GetEvent<ReturnConfirmPacksEvent>().Publish(null);
            base.OnCancelButtonSelected();
            // Clears after the base cancel handling, since deactivation here keeps the state.
            ClearData();
        }

        /// <summary>
        /// Only delegates to the base; rows and data survive until the next navigation, ReceiveAll
        /// or cancel.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        private void ClearData()
        {
            _packs.Clear();
            data = new ReturnPackResultListDTO();
        }

        #endregion

        #region inner classes

        /// <summary>
        /// Row built from either a returned pack or a failed pack; the other field is left null,
        /// and each display property branches on which one is set.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly ReturnPackResultDTO _validPack;
            private readonly PackBasicInfoDTO _failedPack;
            /// <summary>
            /// Fixed at construction: the returned pack's Status, or Fail for a failed pack.
            /// </summary>
            private readonly ScanStatusEnum _result;
            public PackViewModel(ReturnPackResultDTO model)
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

            public ReturnPackResultDTO ValidPack { get { return _validPack; } }
            public PackBasicInfoDTO FailedPack { get { return _failedPack; } }

            public bool IsValid
            {
                // Failed-pack rows are never valid; returned-pack rows are valid unless their own
                // Status is Fail.
                get { return _validPack != null ? _validPack.Status != ScanStatusEnum.Fail : false; }
                // Assigned values are discarded; the getter always computes from the wrapped pack.
                set { }
            }
            public string PackItemType { get { return _validPack == null ? _failedPack.PackItemType : _validPack.Pack.PackItemType; } }
            public string UniqueCode { get { return _validPack == null ? _failedPack.UniqueCode : _validPack.Pack.UniqueCode; } }
            public string UserCode { get { return _validPack == null ? _failedPack.UserCode : _validPack.Pack.UserCode; } }
            public string GIAI { get { return _validPack == null ? _failedPack.GIAI : _validPack.Pack.GIAI; } }
            public string Description { get { return _validPack == null ? _failedPack.Description : _validPack.Pack.Description; } }
            /// <summary>
            /// For returned packs the quantity comes from the return result itself, not its nested
            /// Pack.
            /// </summary>
            public int Quantity { get { return _validPack == null ? _failedPack.Quantity : _validPack.Quantity; } }
            public PackPriorityEnum CurrentPackPriority { get { return _validPack == null ? _failedPack.CurrentPackPriority : _validPack.Pack.CurrentPackPriority; } }
            /// <summary>
            /// Branches on _failedPack rather than _validPack: returned packs show their trolley
            /// name, failed ones their comment.
            /// </summary>
            public string Information { get { return _failedPack == null ? _validPack.TrolleyName : _failedPack.Comment; } }
            public ScanStatusEnum Result { get { return _result; } }
        }
        #endregion
    }
}

/*
 * View models for an active-washers screen and for scanned pack items. ActiveWashersViewModel runs
 * its search through the inherited search flow. It sends an ActiveWashersRequest with the filter
 * pinned to the user's default site, and when the response arrives it calls the caller's callback
 * and then copies Results into LoadedWashers. Whenever the selected washer changes, Packs and
 * Carts are rebuilt from that washer's packs and carts. Each pack and cart is wrapped in a
 * read-only row view model that formats load date and time and shifts chamber numbers by the
 * washer's display offset. ItemViewModel is an editable wrapper over a PackTrackingWasherDTO, and
 * LoadWashLastScanResult is a plain holder for the outcome of a scan.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Washer;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using SyvaVan.Client.Infrastructure.Extensions;
using Microsoft.Practices.Prism;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    #region Items

    /// <summary>
    /// Setters write straight into the wrapped DTO rather than a copy, so any code holding the same
    /// object through Pack sees edits at once. Each setter raises PropertyChanged only when the
    /// value actually differs. Equality and hashing delegate to the pack, so two view models over
    /// equal packs count as the same item in collection lookups.
    /// </summary>
    public sealed class ItemViewModel : NotificationObject
    {
        private readonly PackTrackingWasherDTO _pack;
        private bool _isLastScan;
        /// <summary>
        /// Fixed at construction; it only decides the Status text.
        /// </summary>
        private readonly bool _isNew;

        public ItemViewModel(PackTrackingWasherDTO pack, bool isLastScan, bool isNew)
        {
            _pack = pack;
            _isNew = isNew;
            // Goes through the property, so passing true raises PropertyChanged, but no handler
            // can be attached to a brand-new instance yet.
            IsLastScan = isLastScan;
        }

        public string Status
        {
            get
            {
                // New items show "Added"; items that were already there show "Loaded".
                return _isNew ? "Added" : "Loaded";
            }
        }

		public PackTrackingWasherDTO Pack
		{
			get { return _pack; }
		}

        public string PackItemType
        {
            get { return _pack.PackItemType; }
            set
            {
                if (_pack != null && _pack.PackItemType != value)
                {
                    _pack.PackItemType = value;
                    RaisePropertyChanged(() => PackItemType);
                }
            }
        }

        public string UserCode
        {
            // With no pack this returns null instead of reading through a missing object.
            get { return _pack == null ? null : _pack.UserCode; }
            set
            {
                if (_pack != null && _pack.UserCode != value)
                {
                    _pack.UserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        public string UniqueCode
        {
            get { return _pack.UniqueCode; }
            set
            {
                if (_pack != null && _pack.UniqueCode != value)
                {
                    _pack.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public string Description
        {
            get { return _pack.Description; }
            set
            {
                if (_pack.Description != value)
                {
                    _pack.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public string GIAI
        {
            get { return _pack == null ? null : _pack.GIAI; }
            set
            {
                if (_pack != null && _pack.GIAI != value)
                {
                    _pack.GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }

        public int Quantity
        {
            // Reads as 0 when there is no pack.
            get { return _pack == null ? 0 : _pack.Quantity; }
            set
            {
                if (_pack != null && _pack.Quantity != value)
                {
                    _pack.Quantity = value;
                    RaisePropertyChanged(() => Quantity);
                }
            }
        }

        /// <summary>
        /// Read-only with no notification, so a binding only picks it up when it reads the property
        /// again.
        /// </summary>
        public long QtyOfInstruments
        {
            get { return _pack == null ? 0 : _pack.QtyOfInstruments; }
        }
        public DateTime? DateTimeLoaded
        {
            get { return _pack.DateTimeLoaded; }
            set
            {
                if (_pack != null && _pack.DateTimeLoaded != value)
                {
                    _pack.DateTimeLoaded = value;
                    RaisePropertyChanged(() => DateTimeLoaded);
                }
            }
        }


        public Guid Id
        {
            get { return _pack.Id; }
            set
            {
                if (_pack != null && _pack.Id != value)
                {
                    _pack.Id = value;
                    RaisePropertyChanged(() => Id);
                }
            }
        }

        public bool IsLastScan
        {
            get { return _isLastScan; }
            set
            {
                if (_isLastScan != value)
                {
                    _isLastScan = value;
                    RaisePropertyChanged(() => IsLastScan);
                }
            }
        }

        public string UserLoadedName
        {
            get { return _pack.UserLoadedName; }
            set
            {
                if (_pack != null && _pack.UserLoadedName != value)
                {
                    _pack.UserLoadedName = value;
                    RaisePropertyChanged(() => UserLoadedName);
                }
            }
        }

        public int LotNumber
        {
            get { return _pack == null ? 0 : _pack.LotNumber; }
            set
            {
                if (_pack != null && _pack.LotNumber != value)
                {
                    _pack.LotNumber = value;
                    RaisePropertyChanged(() => LotNumber);
                }
            }
        }

        public bool IsFailedWash
        {
            get { return _pack.IsFailedWash; }
            set
            {
                if (_pack != null && _pack.IsFailedWash != value)
                {
                    _pack.IsFailedWash = value;
                    RaisePropertyChanged(() => IsFailedWash);
                }
            }
        }

        public string FailReason
        {
            get { return _pack.FailReason; }
            set
            {
                if (_pack != null && _pack.FailReason != value)
                {
                    _pack.FailReason = value;
                    RaisePropertyChanged(() => FailReason);
                }
            }
        }

        public SyvaVan.Common.Enums.UltraSonicWashStatusEnum UltraSonicWashStatus
        {
            // With no pack, this falls back to NotRequired, which the description below shows as
            // "Not Required".
            get { return _pack == null ? Common.Enums.UltraSonicWashStatusEnum.NotRequired : _pack.UltraSonicWashStatus; }
            set
            {
                if (_pack != null && _pack.UltraSonicWashStatus != value)
                {
                    _pack.UltraSonicWashStatus = value;
                    RaisePropertyChanged(() => UltraSonicWashStatus);
                }
            }
        }

        /// <summary>
        /// Display text for the wash status. Two values get friendlier wording, e.g. NoEquipment
        /// becomes "Item Not Tracked", and every other value shows its enum name through ToString.
        /// </summary>
        public string UltraSonicWashStatusDescription
        {
            get
            {
                SyvaVan.Common.Enums.UltraSonicWashStatusEnum washStatus = this.UltraSonicWashStatus;
                switch (washStatus)
                {
                    case Common.Enums.UltraSonicWashStatusEnum.NotRequired:
                        return "Not Required";
                    case Common.Enums.UltraSonicWashStatusEnum.NoEquipment:
                        return "Item Not Tracked";
                    default:
                        return this.UltraSonicWashStatus.ToString();
                }
            }
        }
        #region Equals and GetHashCode

        /// <summary>
        /// Two item view models are equal when their wrapped packs are equal; any other type, or
        /// null, is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ItemViewModel other = obj as ItemViewModel;
            return other != null && _pack.Equals(other._pack);
        }

        /// <summary>
        /// Uses the same pack hash, which keeps hashing consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _pack.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Plain data carrier for a scan outcome: its status, the code that was identified and an
    /// information text. It has no behaviour of its own.
    /// </summary>
    public sealed class LoadWashLastScanResult
    {
        public LoadWashLastScanResult() { }

        public Common.Enums.ScanStatusEnum Status { get; set; }

        public string IdentifiedCode { get; set; }

        public string Information { get; set; }
    }

    #endregion

    #region Active Washers

    /// <summary>
    /// Exported to MEF under its interface. KeepAlive = false tells Prism to drop the view from its
    /// region once it is deactivated.
    /// </summary>
    [Export(typeof(IActiveWashersViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ActiveWashersViewModel :
        SearchResultsViewModel<ActiveWasherFilterDTO, ActiveWasherDTO>,
        IActiveWashersViewModel
    {
        private DelegateCommand _filterCommand;
        /// <summary>
        /// Readonly, so bound views keep the same collection instances; only their contents are
        /// replaced, in SetPacks.
        /// </summary>
        private readonly ObservableCollection<ActiveWashersPackViewModel> _packs;
        private readonly ObservableCollection<ActiveWashersCartViewModel> _carts;

        /// <summary>
        /// Filled in place by SetWashers, but the LoadedWashers setter can swap in a different
        /// collection.
        /// </summary>
        private ObservableCollection<ActiveWasherDTO> _returnResults;

        [ImportingConstructor]
        public ActiveWashersViewModel()
        {
            _filterCommand = new DelegateCommand(FilterButton);

            _packs = new ObservableCollection<ActiveWashersPackViewModel>();
            _carts = new ObservableCollection<ActiveWashersCartViewModel>();
            _returnResults = new ObservableCollection<ActiveWasherDTO>();
        }

        public override string Title
        {
            get { return "Active Washers"; }
        }

        /// <summary>
        /// The program column is visible only when the authorization service grants the
        /// machine-program function.
        /// </summary>
        public bool ShowProgramColumn
        {
            get { return AuthorizationService.HasMachineProgramFunction; }
        }

        public ObservableCollection<ActiveWasherDTO> LoadedWashers
        {
            get { return _returnResults; }
            set
            {
                if (_returnResults != value)
                {
                    _returnResults = value;
                    RaisePropertyChanged(() => LoadedWashers);
                }
            }
        }

        public ObservableCollection<ActiveWashersPackViewModel> Packs
        {
            get { return _packs; }
        }

        public ObservableCollection<ActiveWashersCartViewModel> Carts
        {
            get { return _carts; }
        }

        /// <summary>
        /// Reads as false when no washer is selected; SetPacks raises it because its value follows
        /// SelectedResult.
        /// </summary>
        public bool IsTunnel
        {
            get { return SelectedResult != null && SelectedResult.IsTunnel; }
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        private void FilterButton() { }

        /// <summary>
        /// Clears both lists first, so selecting nothing leaves them empty and stale rows from the
        /// previous washer never linger. Each pack or cart row is given the selected washer so it
        /// can apply that washer's chamber offset.
        /// </summary>
        private void SetPacks()
        {
            _packs.Clear();
            _carts.Clear();

            if (SelectedResult != null)
            {
                foreach (ActiveMachinePackDTO pack in SelectedResult.Packs)
                {
                    _packs.Add(new ActiveWashersPackViewModel(SelectedResult, pack));
                }

                foreach (WasherCartTrackingDTO cart in SelectedResult.WasherCarts)
                {
                    _carts.Add(new ActiveWashersCartViewModel(SelectedResult, cart));
                }
            }

            RaisePropertyChanged(() => IsTunnel);
        }

        protected override void OnSelectedResultChanged()
        {
            // The base handling runs first, and then the detail lists are rebuilt for the new
            // selection.
            base.OnSelectedResultChanged();
            SetPacks();
        }

        /// <summary>
        /// Mirrors Results into the bound collection. With zero rows it shows a notification and
        /// leaves SelectedResult unchanged. Otherwise it selects the first row, so the Packs and
        /// Carts lists are filled for that washer.
        /// </summary>
        private void SetWashers()
        {
            _returnResults.Clear();

            if (Results != null)
            {
                foreach (ActiveWasherDTO row in Results)
                {
                    _returnResults.Add(row);
                }
            }

            if (_returnResults.Count == 0)
            {
                RaiseNotificationRequest("Active Washers", "There are currently no active washers.");
            }
            else
            {
                // Indexing Results is in range here: a non-zero count means Results was non-null
                // and held at least one row.
                SelectedResult = Results[0];
            }

            RaisePropertyChanged(() => LoadedWashers);
        }

        /// <summary>
        /// The caller's callback runs before SetWashers, so SetWashers reads Results as that
        /// callback leaves them.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ActiveWasherDTO>> callback)
        {
            // Overwrites any site already in the filter, so the search always covers the user's
            // default site location.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;

            this.DataService.DispatchRequest(new ActiveWashersRequest { EntityFilter = Filter },
                (ActiveWashersResponse response) =>
                {
                    callback(response);
                    SetWashers();
                });
        }
    }

    /// <summary>
    /// Read-only grid row for one pack inside a washer. It keeps the washer only for the chamber
    /// display offset. Rows are equal when their packs are equal.
    /// </summary>
    public class ActiveWashersPackViewModel : NotificationObject
    {
        private readonly ActiveWasherDTO _washer;
        private readonly ActiveMachinePackDTO _pack;

        public ActiveWashersPackViewModel(ActiveWasherDTO washer, ActiveMachinePackDTO pack)
        {
            _washer = washer;
            _pack = pack;
        }

        public ActiveMachinePackDTO Model
        {
            get { return _pack; }
        }

        public string Barcode
        {
            get { return _pack.UniqueCode; }
        }

        public string UserCode
        {
            get { return _pack.UserCode; }
        }

        public string Description
        {
            get { return _pack.Description; }
        }

        public int Quantity
        {
            get { return _pack.Quantity; }
        }

        /// <summary>
        /// Short date in the current culture, or an empty string when the pack has no load time.
        /// </summary>
        public string DateLoaded
        {
            get
            {
                if (_pack.DateTimeLoaded.HasValue)
                {
                    return _pack.DateTimeLoaded.Value.ToShortDateString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same rule as DateLoaded, but gives the short time.
        /// </summary>
        public string TimeLoaded
        {
            get
            {
                if (_pack.DateTimeLoaded.HasValue)
                {
                    return _pack.DateTimeLoaded.Value.ToShortTimeString();
                }

                return string.Empty;
            }
        }

        public string Operator
        {
            get { return _pack.LastOperator; }
        }

        /// <summary>
        /// Subtracts the washer's display offset from the stored chamber, e.g. chamber 5 with
        /// offset 1 shows as 4. A missing chamber stays null.
        /// </summary>
        public int? ChamberNumber
        {
            get
            {
                int? chamber = _pack.ChamberNumber;
                int offset = _washer.ChamberNumberDisplayOffset;

                return chamber == null ? chamber : chamber.Value - offset;
            }
        }

        public override bool Equals(object obj)
        {
            ActiveWashersPackViewModel other = obj as ActiveWashersPackViewModel;
            return other != null && _pack.Equals(other._pack);
        }

        public override int GetHashCode()
        {
            return _pack.GetHashCode();
        }
    }

    /// <summary>
    /// Cart counterpart of the pack row. It shows the cart name, load date and time, and the offset
    /// chamber number; equality follows the cart.
    /// </summary>
    public class ActiveWashersCartViewModel : NotificationObject
    {
        private readonly ActiveWasherDTO _washer;
        private readonly WasherCartTrackingDTO _cart;

        public ActiveWashersCartViewModel(ActiveWasherDTO washer, WasherCartTrackingDTO cart)
        {
            _washer = washer;
            _cart = cart;
        }

        public WasherCartTrackingDTO Model
        {
            get { return _cart; }
        }

        public string Name
        {
            get { return _cart.Name; }
        }

        /// <summary>
        /// Short date in the current culture, or an empty string when the cart has no load time.
        /// </summary>
        public string DateLoaded
        {
            get
            {
                if (_cart.DateTimeLoaded.HasValue)
                {
                    return _cart.DateTimeLoaded.Value.ToShortDateString();
                }

                return string.Empty;
            }
        }

        public string TimeLoaded
        {
            get
            {
                if (_cart.DateTimeLoaded.HasValue)
                {
                    return _cart.DateTimeLoaded.Value.ToShortTimeString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same offset rule as the pack row: stored 3 with offset 1 shows 2, and null stays null.
        /// </summary>
        public int? ChamberNumber
        {
            get
            {
                int? chamber = _cart.ChamberNumber;
                int offset = _washer.ChamberNumberDisplayOffset;

                return chamber == null ? chamber : chamber.Value - offset;
            }
        }

        public override bool Equals(object obj)
        {
            ActiveWashersCartViewModel other = obj as ActiveWashersCartViewModel;
            return other != null && _cart.Equals(other._cart);
        }

        public override int GetHashCode()
        {
            return _cart.GetHashCode();
        }
    }

    #endregion
}

/*
 * View model behind the add/edit screen for a pack record (PackFullDTO), exported through MEF and
 * not kept alive in its Prism region. The constructor stores the lookup, item-type, settings and
 * leave-pending services, wires every DelegateCommand to its handler and optional can-execute
 * predicate, and builds the PackValidator. Alerts are held twice, in Model.Alerts and in the bound
 * Alerts collection, and UpdateAlerts keeps the two in step. Most properties are computed from
 * Model, the loaded instrument type lookups and settings. Setting a pack item type or instrument
 * type cascades into default type/size selections, change notifications and command re-evaluation,
 * so Model must be assigned before those members are read or set.
 */
using FluentValidation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Resources;
using System.Windows;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;

using TransferPoint = SyvaVan.Common.TransferObjects.ForeignKeyItemWithCode;
using TheatreItemGroup = SyvaVan.Common.TransferObjects.ForeignKeyItem;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IAddEditInventoryViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class AddEditInventoryViewModel :
        AddEditRecordViewModel<PackFullDTO>, IAddEditInventoryViewModel, IPackItemTypeDependent
    {
        #region Private Members

        private const string DefaultProductCode = "00000";

        /// <summary>
        /// Set to true whenever InstrumentPackItemTypeId changes value.
        /// </summary>
        private bool _canAutoAssignUserCode;

        private readonly ILookupsDataService _dataService;
        private readonly IPackItemTypeService _packItemTypeService;
        private readonly ISettingsService _settingsService;
        private readonly IInventoryLeavePendingService _inventoryLeavePendingService;

        private readonly DelegateCommand _addAlertCommand;
        private readonly DelegateCommand _editAlertCommand;
        private readonly DelegateCommand _deleteAlertCommand;
        private readonly DelegateCommand _assignUserCodeCommand;
        private readonly DelegateCommand _assignGIAICodeCommand;
        private readonly DelegateCommand _addSymbolCommand;
        private readonly InteractionRequest<Confirmation> _addSymbolRequest;
        private readonly DelegateCommand _suppressScanAutoEnter;
        private readonly DelegateCommand _returnToContents;
        private readonly DelegateCommand _leavePendingCommand;
        private readonly DelegateCommand _viewPreviousVersionCommand;
        private readonly DelegateCommand _viewNextVersionCommand;
        private DelegateCommand _createSupplierCommand;

        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;

        private string _fromFunction;
        private bool _isClonePack;
        private Guid _packItemId;
        private Guid _packTransferpointId;

        private ObservableCollection<LookupHeaderDTO> _packItemTypes;
        private ObservableCollection<LookupHeaderDTO> _instrumentPackItemTypes;
        private ObservableCollection<LookupHeaderDTO> _limitedUsePackItemTypes;
        private ObservableCollection<LookupHeaderDTO> _implantPackItemTypes;
        private ObservableCollection<LookupHeaderDTO> _packSpecialities;
        private ObservableCollection<LookupHeaderDTO> _packGroups;
        private ObservableCollection<TransferPoint> _transferPoints;
        private ObservableCollection<LookupHeaderDTO> _packManufacturers;
        private ObservableCollection<LookupHeaderDTO> _packModels;
        private ObservableCollection<LookupHeaderDTO> _packCategories;
        private ObservableCollection<LookupHeaderDTO> _instrumentPackItemSizes;
        private ObservableCollection<LookupHeaderDTO> _limitedUsePackItemSizes;
        private ObservableCollection<LookupHeaderDTO> _implantPackItemSizes;
        private ObservableCollection<LookupHeaderDTO> _packSterileMethods;
        private ObservableCollection<LookupHeaderDTO> _secondarySterileMethods;
        private ObservableCollection<LookupHeaderDTO> _packWashMethods;
        private ObservableCollection<LookupHeaderDTO> _packRatings;
        private ObservableCollection<LookupHeaderDTO> _packSkillLevels;
        private ObservableCollection<TransferPoint> _ownerSiteLocations;
        private ObservableCollection<TheatreItemGroup> _theatreItemGroups;
        private ObservableCollection<ForeignKeyItem> _supplierList;
        private ObservableCollection<LookupHeaderDTO> _washerProgramTypes;
        private ObservableCollection<LookupHeaderDTO> _autoclaveProgramTypes;

        /// <summary>
        /// Fallback type per item category, applied by SetPackTypeDefault after it has cleared
        /// every selection; a null default leaves that selection empty.
        /// </summary>
        private Guid? _defaultLimitedUsePackType;
        private Guid? _defaultInstrumentPackType;
        private Guid? _defaultImplantPackType;

        /// <summary>
        /// Fallback size per item category, used by SetPackTypeDefault in the same way as the type
        /// defaults above.
        /// </summary>
        private Guid? _defaultLimitedUsePackSize;
        private Guid? _defaultInstrumentPackSize;
        private Guid? _defaultImplantPackSize;

        private PackAlertDTO _selectedAlert;
        private ObservableCollection<PackAlertDTO> _alerts;

        private bool _isCreateSingleItem;
        private PackItemDTO _singleItem;
        private bool _originalPackTrackingStatus;
        private bool _isDefaultFocused;
        private bool _isDescriptionFocused;

        private bool _isOwnerSite;

        private bool _isSLAVisible;

        private int? _SLAHours;
        private int? _SLADays;
        private int? _SLAPriorityHours;
        private int? _SLAPriorityDays;
        private int _totalStockComplexity;

        private bool? _isPackValueOnly;
        private bool? _isIncludeStockTotal;

        /// <summary>
        /// Backing flags for the read-only visibility properties below; those getters raise no
        /// change notification, so any code that changes these fields has to raise it.
        /// </summary>
        private bool _isReturnToContents;
        private bool _isViewVersion;

        private bool _isPropertiesVisible;
        private bool _isLeavePendingVisible;
        private bool _isSaveButtonVisible;
        private bool _isCancelButtonVisible;
        private bool _isLongDescription;

        private bool _anyExistingGIAICodes;

        private PackFullDTO _packFromContext;

        private DelegateCommand<string> _clearcommand;

        private bool _isVersioningContentsChange;
        private bool _isVersioningAnyProperty;

        private string _registrationBodyLabelText;

        private bool _isSecondarySterileMethodAllowed;

        private Guid _originalOwnerSiteId;

        private string _userCodeWatermark;
        #endregion

        #region Constructors

        /// <summary>
        /// MEF builds the view model through this constructor and supplies every service and
        /// validator argument from the container.
        /// </summary>
        [ImportingConstructor]
        public AddEditInventoryViewModel(ILookupsDataService dataService, IPackItemTypeService packItemTypeService,
            ISettingsService settingsService, IInventoryLeavePendingService inventoryLeavePendingService,
            ILookupValidator lookupValidator, IPackUserCodeValidator packUserCodeValidator,
            IPackGIAICodeValidator packGIAICodeValidator,
            IPackDescriptionLengthValidator packDescriptionLengthValidator)
        {
            _dataService = dataService;
            _packItemTypeService = packItemTypeService;
            _settingsService = settingsService;
            _inventoryLeavePendingService = inventoryLeavePendingService;
            // Commands given a predicate re-check it through RaiseCanExecuteChanged; the ones
            // created without a predicate can always execute.
            _addAlertCommand = new DelegateCommand(AddAlert, CanAddAlert);
            _editAlertCommand = new DelegateCommand(EditAlert, CanEditAlert);
            _deleteAlertCommand = new DelegateCommand(DeleteAlert, CanDeleteAlert);
            _assignUserCodeCommand = new DelegateCommand(AssignUserCode, CanAssignUserCode);
            _assignGIAICodeCommand = new DelegateCommand(AssignGIAICode, CanAssignGIAICode);
            _addSymbolCommand = new DelegateCommand(AddSymbol);
            // The scan-suppression command is bound to DoNothing, so executing it has no effect.
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);
            _returnToContents = new DelegateCommand(ReturnToContents);
            _leavePendingCommand = new DelegateCommand(LeavePending);
            _viewPreviousVersionCommand = new DelegateCommand(ViewPreviousVersion, CanViewPreviousVersion);
            _viewNextVersionCommand = new DelegateCommand(ViewNextVersion, CanViewNextVersion);
            _addSymbolRequest = new InteractionRequest<Confirmation>();
            SetCursor = new InteractionRequest<Notification>();
            // The command parameter is a string that is passed straight to ClearSelection.
            _clearcommand = new DelegateCommand<string>(ClearSelection);
            _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
            _alerts = new ObservableCollection<PackAlertDTO>();
            PackSterileMethods = new ObservableCollection<LookupHeaderDTO>();
            SecondarySterileMethods = new ObservableCollection<LookupHeaderDTO>();
            // Read once here, so MaxDescriptionLength keeps the value the setting had when the
            // view model was created, even if the setting changes later.
            _isLongDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.LongPackDescription);

            // The validator gets the same settings and item-type services as the view model, plus
            // the injected user code, GIAI and description-length validators.
            Validator = new PackValidator(_settingsService, lookupValidator, _packItemTypeService, packUserCodeValidator, packGIAICodeValidator, packDescriptionLengthValidator);
            _createSupplierCommand = new DelegateCommand(CreateSupplier, CanCreateSupplier);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Adds a new alert or replaces an existing one in both alert lists; an existing alert must
        /// be present in Alerts as well as in Model.Alerts.
        /// </summary>
        private void UpdateAlerts(PackAlertDTO alert)
        {
            // Matching uses the equality of PackAlertDTO, so whether a changed alert is found
            // depends on that type's Equals.
            var alertIndex = Model.Alerts.IndexOf(alert);

            if (alertIndex >= 0)
            {
                Model.Alerts[alertIndex] = alert;

                // The alert is removed and reinserted at the same index so the observable
                // collection raises change events and the bound list refreshes. For example, an
                // alert at position 2 is removed and put back at position 2, so its place in the
                // list does not move.
                var updatedAlertIndex = Alerts.IndexOf(alert);
                // If the alert is missing from Alerts, IndexOf returns -1 and RemoveAt throws.
                Alerts.RemoveAt(updatedAlertIndex);
                Alerts.Insert(updatedAlertIndex, alert);

                return;
            }

            // Only a newly added alert is stamped with the pack's current lot number; replaced
            // alerts keep the value they already hold.
            alert.PackCurrentLotNumber = Model.Lot;
            Model.Alerts.Add(alert);
            Alerts.Add(alert);
        }

        #endregion

        public bool IsSLAVisible
        {
            // A loan set hides the SLA section whatever the stored flag says. The setter compares
            // only the stored flag, so a change in loan status raises no notification from here.
            get { return _isSLAVisible && !IsLoanSet; }
            set
            {
                if (_isSLAVisible != value)
                {
                    _isSLAVisible = value;

                    RaisePropertyChanged(() => IsSLAVisible);
                }
            }
        }

        public bool EnablePrioritySLA
        {
            get
            {
                // A null or zero SLA period disables the priority SLA fields; only a positive
                // period enables them.
                return ((Model != null)
                    && (Model.SLAPeriod.HasValue)
                    && (Model.SLAPeriod.Value > 0));
            }
        }

        public bool CanEditSet
        {
            get
            {
                // Viewing a stored version is always read-only, even for loan sets or the owner
                // site.
                if (IsViewVersion)
                    return false;

                return IsLoanSet || _isOwnerSite;
            }
        }

        public bool CanEditTemplateProperty
        {
            get
            {
                // The checks below run in order: a record whose Id is still empty is editable at
                // once, then a lot above zero or any scan time locks it. For example, an existing
                // pack with Lot 0 that has never been scanned returns true, and Lot 3 returns
                // false.
                var canEdit = (CanEditSet);

                if (canEdit)
                {
                    if (Model != null)
                    {
                        if (Model.Id == Guid.Empty)
                            return true;

                        if (Model.Lot > 0)
                            return false;

                        if (Model.LastScanned.HasValue)
                            return false;

                        return true;
                    }

                    // A null Model gives false even when CanEditSet is true.
                    return false;
                }

                return false;
            }
        }

        public bool CanChangeOwnerSite
        {
            get
            {
                // Changing the owner site needs all of these: not on loan, this is the owner site,
                // and IsMultiSite, which in turn needs IsEditing.
                return !IsLoanSet && (_isOwnerSite && IsMultiSite);
            }
        }

        public bool IsLoanSet
        {
            get
            {
                return ((Model != null) && (Model.LoanStatus == PackLoanStatusEnum.On_Loan));
            }
        }

        public bool IsMultiSite
        {
            // Combines the multi-site authorization flag with the base class's IsEditing, so it is
            // false whenever IsEditing is false.
            get { return (base.AuthorizationService.IsMultiSite && IsEditing); }
        }

        public bool IsReturnToContents
        {
            get
            {
                return _isReturnToContents;
            }
        }

        public bool IsViewVersion
        {
            get
            {
                return _isViewVersion;
            }
        }

        public bool IsLeavePendingVisible
        {
            get
            {
                return _isLeavePendingVisible;
            }
        }

        public bool IsSaveButtonVisible
        {
            get
            {
                return _isSaveButtonVisible;
            }
        }

        public bool IsCancelButtonVisible
        {
            get
            {
                return _isCancelButtonVisible;
            }
        }

        public bool IsPropertiesVisible
        {
            get
            {
                return _isPropertiesVisible;
            }
        }

        public bool UseComplexityRating
        {
            get
            {
                // Read from the setting service on every get, not cached like the long-description
                // setting.
                return SettingService.GetBooleanSetting(SettingEnum.PackComplexityRating);
            }
        }

        public bool IsRecordScopeVisible
        {
            get
            {
                // True only when the selected instrument type is the scope type and the
                // RecordInstrumentSetContents setting is on.
                return IsPackTypeScope && SettingService.GetBooleanSetting(SettingEnum.RecordInstrumentSetContents);
            }
        }

        public bool ShowMachineProgram
        {
            get
            {
                return AuthorizationService.HasMachineProgramFunction;
            }
        }

        public bool ShowAutoclaveVacPackOption
        {
            get
            {
                // Without a Model the option is hidden; with one it needs a trackable scope item.
                if (Model == null)
                    return false;

                return (Model.IsTrackable && IsPackTypeScope);
            }
        }

        public bool IsLimitedUseItem
        {
            get
            {
                // Reads Model without a null check, as do the other item-category flags below, so
                // they need Model assigned.
                return _packItemTypeService.IsLimitedUsePackItem(Model.PackItemTypeId);
            }
        }

        public bool IsNewLimitedUseItem
        {
            get
            {
                // True only while PackId is still Guid.Empty and the item type is limited-use.
                return ((Model.PackId == Guid.Empty) && _packItemTypeService.IsLimitedUsePackItem(Model.PackItemTypeId));
            }
        }

        public bool IsImplantItem
        {
            get
            {
                return _packItemTypeService.IsImplantPackItem(Model.PackItemTypeId);
            }
        }

        public bool IsNewLimitedUseOrImplantItem
        {
            get
            {
                // Same PackId check, widened to cover implant items as well as limited-use ones.
                return ((Model.PackId == Guid.Empty) && (IsLimitedUseItem || IsImplantItem));
            }
        }

        public bool IsPackTypeSingle
        {
            get
            {
                // Returns false while the instrument type lookups are not loaded, when no
                // instrument type is selected, or when the selected id has no matching lookup.
                if (InstrumentPackItemTypes != null)
                {
                    // The wrapper property returns the Model value, so this excludes both a null
                    // id and Guid.Empty.
                    if (Model.InstrumentPackItemTypeId != null && InstrumentPackItemTypeId != Guid.Empty)
                    {
                        var selectedType = InstrumentPackItemTypes.FirstOrDefault(x => x.Id == InstrumentPackItemTypeId);

                        // Name is nullable here, and a matched lookup with no Name compares as
                        // not equal, so it is not treated as the single type.
                        if (selectedType != null && selectedType.Name == LookupNameEnum.Instrument_Pack_Item_Type_Single)
                            return true;
                    }
                }

                return false;
            }
        }

        public bool IsPackTypeScope
        {
            get
            {
                if (InstrumentPackItemTypes != null)
                {
                    if (Model.InstrumentPackItemTypeId != null && InstrumentPackItemTypeId != Guid.Empty)
                    {
                        // Same lookup as IsPackTypeSingle, but it compares the matched Name with
                        // the scope type.
                        var selectedType = InstrumentPackItemTypes.FirstOrDefault(x => x.Id == InstrumentPackItemTypeId);

                        if (selectedType != null && selectedType.Name == LookupNameEnum.Instrument_Pack_Item_Type_Scope)
                            return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the Name of the selected instrument type lookup, or null when the lookups are
        /// missing, no type is selected, no lookup matches, or the match has no Name.
        /// </summary>
        private LookupNameEnum? InstrumentBaseType
        {
            get
            {

                if (InstrumentPackItemTypes != null)
                {
                    if (Model.InstrumentPackItemTypeId != null && InstrumentPackItemTypeId != Guid.Empty)
                    {
                        var selectedType = InstrumentPackItemTypes.FirstOrDefault(x => x.Id == InstrumentPackItemTypeId);

                        if (selectedType != null && selectedType.Name != null)
                            return selectedType.Name;

                    }
                }

                return null;
            }
        }
        /// <summary>
        /// Resets the type and size selections for the current pack item type and then raises
        /// notifications for all six, whether or not they changed.
        /// </summary>
        public void SetPackTypeDefault()
        {
            // All six selections are cleared first, so afterwards only the chosen category holds
            // its defaults and the other two stay null. Clearing InstrumentPackItemTypeId goes
            // through its setter, so when it changes that setter's side effects run too.
            LimitedUsePackItemTypeId = null;
            LimitedUsePackItemSizeId = null;
            ImplantPackItemTypeId = null;
            ImplantPackItemSizeId = null;
            InstrumentPackItemTypeId = null;
            InstrumentPackItemSizeId = null;

            // Limited-use is tested before implant, and anything that is neither falls through to
            // the instrument defaults.
            if (IsLimitedUseItem)
            {
                if (LimitedUsePackItemTypeId == null)
                    LimitedUsePackItemTypeId = _defaultLimitedUsePackType;
                if (LimitedUsePackItemSizeId == null)
                    LimitedUsePackItemSizeId = _defaultLimitedUsePackSize;
            }
            else if (IsImplantItem)
            {
                if (ImplantPackItemTypeId == null)
                    ImplantPackItemTypeId = _defaultImplantPackType;
                if (ImplantPackItemSizeId == null)
                    ImplantPackItemSizeId = _defaultImplantPackSize;
            }
            else
            {
                // A non-null instrument default goes through the setter, which clears the
                // limited-use and implant type selections again.
                if (InstrumentPackItemTypeId == null)
                    InstrumentPackItemTypeId = _defaultInstrumentPackType;
                if (InstrumentPackItemSizeId == null)
                    InstrumentPackItemSizeId = _defaultInstrumentPackSize;
            }

            RaisePropertyChanged(() => LimitedUsePackItemTypeId);
            RaisePropertyChanged(() => LimitedUsePackItemSizeId);
            RaisePropertyChanged(() => ImplantPackItemTypeId);
            RaisePropertyChanged(() => ImplantPackItemSizeId);
            RaisePropertyChanged(() => InstrumentPackItemTypeId);
            RaisePropertyChanged(() => InstrumentPackItemSizeId);
        }

        public int MaxDescriptionLength
        {
            // 100 characters when the long-description setting was on at construction, otherwise
            // 60.
            get { return _isLongDescription ? 100 : 60; }
        }

        public string AlertEditButtonText
        {
            get
            {
                // System alerts show "View"; a user alert, or no selection at all, shows "Edit".
                return ((SelectedAlert != null) && SelectedAlert.IsSystemAlert)
                    ? "View"
                    : "Edit";
            }
        }

        /// <summary>
        /// Writes straight into Model and cascades only when the value actually changes.
        /// </summary>
        public Guid PackItemTypeId
        {
            get { return Model.PackItemTypeId; }
            set
            {
                if (Model.PackItemTypeId != value)
                {
                    // Model is updated before the cascade because SetPackTypeDefault and the
                    // item-category flags read the new type from Model.
                    Model.PackItemTypeId = value;
                    RaisePropertyChanged(() => PackItemTypeId);
                    RaisePropertyChanged(() => IsLimitedUseItem);
                    RaisePropertyChanged(() => IsNewLimitedUseItem);
                    RaisePropertyChanged(() => IsImplantItem);
                    RaisePropertyChanged(() => IsNewLimitedUseOrImplantItem);
                    RaisePropertyChanged(() => ShowPurchaseDetails);
                    RaisePropertyChanged(() => PurchaseDate);
                    RaisePropertyChanged(() => PurchasePrice);
                    SetPackTypeDefault();
                    SetPackPrintCopies();
                    RaisePropertyChanged(() => IsRecordScopeVisible);
                    // This runs after the defaults are reset, and it clears GIAI directly on Model
                    // before raising the GIAI notification.
                    if (IsLimitedUseItem)
                    {
                        //GIAI for limited items should be empty
                        Model.GIAI = null;
                        RaisePropertyChanged(() => GIAI);
                    }
                    // The commands are re-queried last, so their can-execute checks see the new
                    // type, the new defaults and any cleared GIAI.
                    _assignUserCodeCommand.RaiseCanExecuteChanged();
                    _assignGIAICodeCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public Guid? InstrumentPackItemTypeId
        {
            get
            {
                return Model.InstrumentPackItemTypeId;
            }
            set
            {
                // The guard compares against Model, so the nested assignments made by
                // SetPackTypeDefault stop once the value matches, with no further cascade.
                if (Model.InstrumentPackItemTypeId != value)
                {
                    Model.InstrumentPackItemTypeId = value;

                    // A non-null instrument type clears the limited-use and implant type
                    // selections, so only one category has a type at a time; assigning null leaves
                    // them untouched.
                    if (value != null)
                    {
                        LimitedUsePackItemTypeId = null;
                        ImplantPackItemTypeId = null;
                    }
                    RaisePropertyChanged(() => InstrumentPackItemTypeId);
                    RaisePropertyChanged(() => IsRecordScopeVisible);
                    RaisePropertyChanged(() => ShowAutoclaveVacPackOption);
                    // The flag is set before the two commands re-query their can-execute state,
                    // and the print copies and SetNvalneNixable run after it.
                    _canAutoAssignUserCode = true;
                    _assignUserCodeCommand.RaiseCanExecuteChanged();
                    _assignGIAICodeCommand.RaiseCanExecuteChanged();
                    SetPackPrintCopies();
                    SetNvalneNixable();
                }
            }
        }
    }
}

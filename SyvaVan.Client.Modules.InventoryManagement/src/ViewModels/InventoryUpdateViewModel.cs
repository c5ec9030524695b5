/*
 * Backs the bulk-edit screen for a set of selected packs: each property writes into one
 * InventoryPackFullDTO whose fields start empty, so only the fields the user sets carry a value.
 * Navigation supplies the pack ids and grid rows, subscribes to alert edits from a popup and
 * copies existing alerts into the bound list. Lookup setters record clear-all choices in Is-Remove
 * flags, which ClearRemovedSettings turns into nulled ids just before saving. Save maps the
 * versioning choices, checks trackable changes with the server, writes the SLA periods and then
 * calls the base save. DispatchSaveRequest and the background-process overrides both show the
 * versioning dialog before the bulk request is sent.
 */
namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using FluentValidation;
    using FluentValidation.Results;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.Interactivity;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.InventoryManagement.Services;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests;
    using SyvaVan.Common.Requests.Inventory;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Inventory;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.Validation;
    using SyvaVan.Common.Validation.Inventory;
    using SyvaVan.Common.Validation.Inventory.CustomValidation;

    /// <summary>
    /// MEF exports this class under IInventoryUpdateViewModel. KeepAlive = false tells Prism to
    /// remove the view from its region when it is deactivated, so state held here does not carry
    /// over to a later navigation.
    /// </summary>
    [Export(typeof(IInventoryUpdateViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class InventoryUpdateViewModel : EditRecordListViewModel<InventoryPackFullDTO>, IInventoryUpdateViewModel
    {
        /// <summary>
        /// Filled from the region context in OnNavigateToViewForEditing.
        /// </summary>
        IList<InventoryGridDTO> _packs; // this is the list of packs currently selected in background
        /// <summary>
        /// Set by TrackingValidation to the ids the server rejected. ShowFailedValidation lists
        /// them and UpdatePackList removes them from _idList. It stays null until a trackable check
        /// has run.
        /// </summary>
        IList<Guid> _failedPacks;

        /// <summary>
        /// The overload is chosen at compile time, so a Nullable&lt;T&gt; argument picks the
        /// overload that returns true.
        /// </summary>
        public static class ValueTypeHelper
        {
            /// <summary>
            /// Chosen for any argument that is not a Nullable&lt;T&gt;, including reference types,
            /// so it reports false.
            /// </summary>
            public static bool IsNullable<T>(T t)
            {
                return false;
            }

            /// <summary>
            /// The struct constraint limits this overload to Nullable&lt;T&gt; arguments, for which
            /// the compiler prefers it over the generic T version.
            /// </summary>
            public static bool IsNullable<T>(Nullable<T> t) where T : struct
            {
                return true;
            }
        }

        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Also handed to PackBulkUpdateValidator in the constructor, so validation and this view
        /// model use the same service instance.
        /// </summary>
        private readonly IPackItemTypeService _packItemTypeService;
        /// <summary>
        /// Read in the constructor for the long-description switch and on navigation for the
        /// registration body label. Boolean settings are read through the base SettingService
        /// instead.
        /// </summary>
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Opens the alert popup with no context, which is how AddEditAlert signals a new alert.
        /// </summary>
        private readonly DelegateCommand _addAlertCommand;
        private readonly DelegateCommand _editAlertCommand;
        /// <summary>
        /// Edit and delete both depend on SelectedAlert. Its setter raises CanExecuteChanged on
        /// these two commands so the buttons enable and disable with the selection.
        /// </summary>
        private readonly DelegateCommand _deleteAlertCommand;
        /// <summary>
        /// Takes a string key from the view's clear buttons. ClearSelection maps that key to the
        /// property it sets to null.
        /// </summary>
        DelegateCommand<string> _clearCommand;
        /// <summary>
        /// Exposed through ConfirmVersioningRequest so the view can show the versioning dialog.
        /// RaiseVersioningRequest is the only place that raises it.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _confirmVersioningRequest;

        /// <summary>
        /// Backing fields for the drop-down lists. Each setter replaces the whole collection and
        /// raises change notification. The clear-all checks in the lookup setters search these
        /// lists by id.
        /// </summary>
        ObservableCollection<LookupHeaderDTO> _packItemTypes;
        ObservableCollection<LookupHeaderDTO> _packSpecialities;
        ObservableCollection<LookupHeaderDTO> _packGroups;
        /// <summary>
        /// Transfer points, suppliers and theatre item groups use ForeignKeyItem rather than
        /// LookupHeaderDTO, so their clear-all choice is found by id comparison and not by entry
        /// name.
        /// </summary>
        ObservableCollection<ForeignKeyItem> _transferPoints;
        ObservableCollection<LookupHeaderDTO> _packManufacturers;
        ObservableCollection<LookupHeaderDTO> _packModels;
        ObservableCollection<LookupHeaderDTO> _packCategories;
        /// <summary>
        /// Holds the full set of sterile methods. CheckSecondarySterileMethod builds
        /// SecondarySterileMethods from it each time the primary method changes.
        /// </summary>
        ObservableCollection<LookupHeaderDTO> _packSterileMethods;
        ObservableCollection<LookupHeaderDTO> _secondarySterileMethods;
        ObservableCollection<LookupHeaderDTO> _packWashMethods;
        ObservableCollection<LookupHeaderDTO> _packRatings;
        ObservableCollection<LookupHeaderDTO> _packSkillLevels;
        ObservableCollection<LookupHeaderDTO> _packItemSizes;
        /// <summary>
        /// Owner sites carry a code. OwnerSiteCheck reads that code to decide whether to offer a
        /// change to the pack code prefix.
        /// </summary>
        ObservableCollection<ForeignKeyItemWithCode> _ownerSiteLocations;
        /// <summary>
        /// The bound copy of Model.Alerts. UpdateAlerts and DeleteAlert change both lists together,
        /// and InitAlerts fills this one from the model.
        /// </summary>
        ObservableCollection<PackAlertDTO> _alerts;
        ObservableCollection<ForeignKeyItem> _theatreItemGroups;
        ObservableCollection<ForeignKeyItem> _suppliers;
        ObservableCollection<LookupHeaderDTO> _washerProgramTypes;
        ObservableCollection<LookupHeaderDTO> _autoclaveProgramTypes;

        /// <summary>
        /// Set on navigation from the compliance module licence.
        /// </summary>
        bool _isSLAVisible;
        /// <summary>
        /// The four SLA parts live only in these fields, not on the model. SetSLASettings combines
        /// each days and hours pair into a total in hours when saving.
        /// </summary>
        int? _SLAHours;
        int? _SLADays;
        int? _SLAPriorityHours;
        int? _SLAPriorityDays;
        /// <summary>
        /// Ids of the packs to update. Failed packs may be removed before a partial save.
        /// </summary>
        IList<Guid> _idList = new List<Guid>();
        /// <summary>
        /// The alert row picked in the grid. It gates the edit and delete commands and is the item
        /// DeleteAlert removes.
        /// </summary>
        PackAlertDTO _selectedAlert;
        /// <summary>
        /// These two flags are kept as opposites by their setters. Only IsIncludeStockTotal is
        /// written to Model.IncludeStockInRating.
        /// </summary>
        bool? _isIncludeStockTotal;
        bool? _isPackValueOnly;
        /// <summary>
        /// Read once in the constructor, so MaxDescriptionLength does not change for the life of
        /// this view model.
        /// </summary>
        bool _isLongDescription;
        /// <summary>
        /// Compared with the incoming value in the SupplierId setter to set Model.IsRemoveSupplier.
        /// The next field plays the same part for TheatreItemGroupId.
        /// </summary>
        Guid _removedSupplierId;
        Guid _removedTheatreItemGroupId;
        /// <summary>
        /// Both start as false, and ClearSelection can set them to null. Save treats false and null
        /// the same, because it acts only on true.
        /// </summary>
        bool? _isVersioningContentsChange = false;
        bool? _isVersioningAnyProperty = false;

        /// <summary>
        /// MEF fills this property import after the constructor has run, so the constructor cannot
        /// use it. The background-process overrides read it.
        /// </summary>
        [Import]
        protected IBackgroundProcessService BackgroundProcessService { get; set; }

        /// <summary>
        /// MEF calls this constructor with the five services. Commands, the alert list, both
        /// sterile method lists, the versioning request and the validator are built here. Model is
        /// not touched; CreateDefaultModel builds it.
        /// </summary>
        [ImportingConstructor]
        public InventoryUpdateViewModel(ILookupsDataService dataService, IPackItemTypeService packItemTypeService, ISettingsService settingsService, ILookupValidator lookupValidator, IPackDescriptionLengthValidator packDescriptionLengthValidator)
            : base()
        {
            // OnNavigateToViewForEditing replaces this title with the bulk update title.
            Title = "Update Inventory";

            IsEditing = true;
            _dataService = dataService;
            _packItemTypeService = packItemTypeService;
            _settingsService = settingsService;
            _addAlertCommand = new DelegateCommand(AddAlert);
            _editAlertCommand = new DelegateCommand(EditAlert, CanEditAlert);
            _deleteAlertCommand = new DelegateCommand(DeleteAlert, CanDeleteAlert);
            _clearCommand = new DelegateCommand< string>(this.ClearSelection);

            _alerts = new ObservableCollection<PackAlertDTO>();
            // Both sterile lists start empty rather than null. CheckSecondarySterileMethod filters
            // PackSterileMethods and would otherwise fail when run before any methods are loaded.
            PackSterileMethods = new ObservableCollection<LookupHeaderDTO>();
            SecondarySterileMethods = new ObservableCollection<LookupHeaderDTO>();
            _confirmVersioningRequest = new InteractionRequest<Confirmation>();
            // For example, when this setting is true MaxDescriptionLength returns 100 for the rest
            // of this instance's life, even if the setting later changes.
            _isLongDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.InstLongDescription);

            // Used by the Validate override and by ValidateCommentProperty. It receives the same
            // lookup, pack item type and description length services that were injected here.
            Validator = new PackBulkUpdateValidator(_settingsService, lookupValidator, packItemTypeService, packDescriptionLengthValidator);

            // Any add, remove, replace or reset of the bound alert list makes the view read
            // IsUpdateEnabled again.
            Alerts.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Alerts_CollectionChanged);
        }

        #region ICommands

        public ICommand AddAlertCommand
        {
            get { return _addAlertCommand; }
        }

        public ICommand EditAlertCommand
        {
            get { return _editAlertCommand; }
        }

        public ICommand DeleteAlertCommand
        {
            get { return _deleteAlertCommand; }
        }

        /// <summary>
        /// The view passes a key such as a property name or "SLAPeriod" as the command parameter.
        /// </summary>
        public ICommand ClearSelectionCommand
        {
            get { return _clearCommand; }
        }

        #endregion

        #region Properties

        public bool IsSLAVisible
        {
            get { return _isSLAVisible; }
            set
            {
                if (_isSLAVisible != value)
                {
                    _isSLAVisible = value;
                    RaisePropertyChanged(() => IsSLAVisible);
                }
            }
        }

        /// <summary>
        /// Read from AuthorizationService on every get with no change notification, so the view
        /// sees the value current when it binds.
        /// </summary>
        public bool IsMultiSite
        {
            get { return AuthorizationService.IsMultiSite; }
        }

        /// <summary>
        /// True only when both the multi-site flag and the loan kit licence are on.
        /// </summary>
        public bool HasLoanKitFunction
        {
            get { return IsMultiSite && AuthorizationService.IsLoanKitModuleLicenced; }
        }


        /// <summary>
        /// Read from the settings on each get. No notification is raised, so a later change to the
        /// setting shows only when the view reads it again.
        /// </summary>
        public bool UseComplexityRating
        {
            get { return this.SettingService.GetBooleanSetting(SettingEnum.UseComplexityRating); }
        }

        /// <summary>
        /// The limit depends on the InstLongDescription system setting: 100 characters when it is
        /// on, otherwise 60.
        /// </summary>
        public int MaxDescriptionLength
        {
            get { return _isLongDescription ? 100 : 60; }
        }

        /// <summary>
        /// Like UseComplexityRating, this is read on each get and raises no notification.
        /// </summary>
        public bool IsRecordScopeVisible
        {
            get { return this.SettingService.GetBooleanSetting(SettingEnum.BulkRecordScopeAllowed); }
        }

        public bool ShowMachineProgram => this.AuthorizationService.HasMachineProgramFunction;


        bool _enableSecondarySterileMethod;
        /// <summary>
        /// Driven by CheckSecondarySterileMethod. It turns false when the primary method is the
        /// None entry and true in every other case.
        /// </summary>
        public bool EnableSecondarySterileMethod
        {
            get
            {
                return _enableSecondarySterileMethod;
            }
            set
            {
                if (_enableSecondarySterileMethod != value)
                {
                    _enableSecondarySterileMethod = value;
                    RaisePropertyChanged(() => EnableSecondarySterileMethod);
                }
            }
        }

        /// <summary>
        /// The argument is ignored. Every call only raises IsUpdateEnabled so the save button
        /// re-reads its state.
        /// </summary>
        public void RaiseCanOverrideSave(object item = null)
        {
            RaisePropertyChanged(() => IsUpdateEnabled);
        }

        /// <summary>
        /// The model-backed properties below share one pattern: compare with Model, write, notify,
        /// then refresh IsUpdateEnabled. Assigning the value already held does nothing, so no
        /// notification is raised.
        /// </summary>
        public string Description
        {
            get { return Model.Description; }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                    RaiseCanOverrideSave();
                }
            }
        }

        public string QualityControl
        {
            get { return Model.QualityControl; }
            set
            {
                if (Model.QualityControl != value)
                {
                    Model.QualityControl = value;
                    RaisePropertyChanged(() => QualityControl);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid SiteLocationId
        {
            get { return Model.SiteLocationId; }
            set
            {
                if (Model.SiteLocationId != value)
                {
                    Model.SiteLocationId = value;
                    RaisePropertyChanged(() => SiteLocationId);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Setting null skips the prompt, because OwnerSiteCheck acts only when Model.OwnerSiteId
        /// has a value.
        /// </summary>
        public Guid? OwnerSiteId
        {
            get { return Model.OwnerSiteId; }
            set
            {
                if (Model.OwnerSiteId != value)
                {
                    Model.OwnerSiteId = value;
                    RaisePropertyChanged(() => OwnerSiteId);
                    RaiseCanOverrideSave();
                    // Called after the change is stored, because the check reads
                    // Model.OwnerSiteId.
                    OwnerSiteCheck();
                }
            }
        }

        /// <summary>
        /// The screen name PackItemTypeId maps to Model.InstrumentPackItemTypeId, so bindings and
        /// ClearSelection use the screen name.
        /// </summary>
        public Guid? PackItemTypeId
        {
            get { return Model.InstrumentPackItemTypeId; }
            set
            {
                if (Model.InstrumentPackItemTypeId != value)
                {
                    Model.InstrumentPackItemTypeId = value;
                    RaisePropertyChanged(() => PackItemTypeId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid? SpecialityId
        {
            get { return Model.SpecialityId; }
            set
            {
                if (Model.SpecialityId != value)
                {
                    // The flag is computed from the incoming value before the model changes.
                    // Choosing a real entry after clear-all therefore resets the flag to false.
                    this.Model.IsRemoveSpeciality = this.PackSpecialities.SingleOrDefault(x => x.Id == value) is { } specialityX && specialityX.Name == LookupNameEnum.ClearAll;
                    Model.SpecialityId = value;
                    RaisePropertyChanged(() => SpecialityId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid? PackGroupId
        {
            get { return Model.PackGroupId; }
            set
            {
                if (Model.PackGroupId != value)
                {
                    Model.PackGroupId = value;
                    RaisePropertyChanged(() => PackGroupId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public string Product
        {
            get { return Model.Product; }
            set
            {
                if (Model.Product != value)
                {
                    Model.Product = value;
                    RaisePropertyChanged(() => Product);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid? DefaultTransferPointId
        {
            get { return Model.DefaultTransferPointId; }
            set
            {
                if (Model.DefaultTransferPointId != value)
                {
                    Model.DefaultTransferPointId = value;
                    RaisePropertyChanged(() => DefaultTransferPointId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public decimal? Weight
        {
            get { return Model.Weight; }
            set
            {
                if (Model.Weight != value)
                {
                    Model.Weight = value;
                    RaisePropertyChanged(() => Weight);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Uses the same clear-all test as SpecialityId. SingleOrDefault throws if PackCategories
        /// holds two entries with the chosen id, and it returns null, giving false, when none
        /// matches.
        /// </summary>
        public Guid? PackCategoryId
        {
            get { return Model.PackCategoryId; }
            set
            {
                if (Model.PackCategoryId != value)
                {
                    this.Model.IsRemoveCategory = this.PackCategories.SingleOrDefault(x => x.Id == value) is { } categoryX && categoryX.Name == LookupNameEnum.ClearAll;
                    Model.PackCategoryId = value;
                    RaisePropertyChanged(() => PackCategoryId);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Writes to Model.InstrumentPackItemSizeId and sets IsRemoveItemSize from the
        /// PackItemSizes entry with the chosen id.
        /// </summary>
        public Guid? PackItemSizeId
        {
            get { return Model.InstrumentPackItemSizeId; }
            set
            {
                if (Model.InstrumentPackItemSizeId != value)
                {
                    this.Model.IsRemoveItemSize = this.PackItemSizes.SingleOrDefault(x => x.Id == value) is { } itemSizeX && itemSizeX.Name == LookupNameEnum.ClearAll;
                    Model.InstrumentPackItemSizeId = value;
                    RaisePropertyChanged(() => PackItemSizeId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid? PackSkillLevelId
        {
            get { return Model.PackSkillLevelId; }
            set
            {
                if (Model.PackSkillLevelId != value)
                {
                    Model.PackSkillLevelId = value;
                    RaisePropertyChanged(() => PackSkillLevelId);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Manufacturer and model use the same clear-all test, each against its own lookup list.
        /// </summary>
        public Guid? PackManufacturerId
        {
            get { return Model.PackManufacturerId; }
            set
            {
                if (Model.PackManufacturerId != value)
                {
                    this.Model.IsRemoveManufacturer = this.PackManufacturers.SingleOrDefault(x => x.Id == value) is { } manufacturerX && manufacturerX.Name == LookupNameEnum.ClearAll;
                    Model.PackManufacturerId = value;
                    RaisePropertyChanged(() => PackManufacturerId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid? PackModelId
        {
            get { return Model.PackModelId; }
            set
            {
                if (Model.PackModelId != value)
                {
                    this.Model.IsRemoveModel = this.PackModels.SingleOrDefault(x => x.Id == value) is { } modelX && modelX.Name == LookupNameEnum.ClearAll;
                    Model.PackModelId = value;
                    RaisePropertyChanged(() => PackModelId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public String SerialNumber
        {
            get { return Model.SerialNumber; }
            set
            {
                if (Model.SerialNumber != value)
                {
                    Model.SerialNumber = value;
                    RaisePropertyChanged(() => SerialNumber);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid? SupplierId
        {
            get { return Model.SupplierId; }
            set
            {
                if (Model.SupplierId != value)
                {
                    // Suppliers and theatre item groups are ForeignKeyItem lists, so clear-all is
                    // detected by comparing with the stored removed id rather than by name.
                    this.Model.IsRemoveSupplier = value.HasValue && value == _removedSupplierId;
                    Model.SupplierId = value;
                    RaisePropertyChanged(() => SupplierId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid? PackRatingId
        {
            get { return Model.PackRatingId; }
            set
            {
                if (Model.PackRatingId != value)
                {
                    Model.PackRatingId = value;
                    RaisePropertyChanged(() => PackRatingId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid? PackSterileMethodId
        {
            get { return Model.PackSterileMethodId; }
            set
            {
                if (Model.PackSterileMethodId != value)
                {
                    Model.PackSterileMethodId = value;
                    RaisePropertyChanged(() => PackSterileMethodId);
                    RaiseCanOverrideSave();
                    // Runs after the primary method is stored so the check compares against the
                    // new value. It may clear SecondarySterileMethodId through its own setter.
                    CheckSecondarySterileMethod();
                }
            }
        }

        /// <summary>
        /// This setter does not check against the primary method. Only a change to
        /// PackSterileMethodId runs CheckSecondarySterileMethod.
        /// </summary>
        public Guid? SecondarySterileMethodId
        {
            get { return Model.SecondarySterileMethodId; }
            set
            {
                if (Model.SecondarySterileMethodId != value)
                {
                    Model.SecondarySterileMethodId = value;
                    RaisePropertyChanged(() => SecondarySterileMethodId);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Temp is a nullable int. Null is the value ClearSelection uses to leave the field unset
        /// in the bulk model.
        /// </summary>
        public int? Temp
        {
            get { return Model.Temp; }
            set
            {
                if (Model.Temp != value)
                {
                    Model.Temp = value;
                    RaisePropertyChanged(() => Temp);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid? PackManualWashMethodId
        {
            get { return Model.PackManualWashMethodId; }
            set
            {
                if (Model.PackManualWashMethodId != value)
                {
                    Model.PackManualWashMethodId = value;
                    RaisePropertyChanged(() => PackManualWashMethodId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid? PackMachineWashMethodId
        {
            get { return Model.PackMachineWashMethodId; }
            set
            {
                if (Model.PackMachineWashMethodId != value)
                {
                    Model.PackMachineWashMethodId = value;
                    RaisePropertyChanged(() => PackMachineWashMethodId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid? PackUltrasonicWashMethodId
        {
            get { return Model.PackUltrasonicWashMethodId; }
            set
            {
                if (Model.PackUltrasonicWashMethodId != value)
                {
                    Model.PackUltrasonicWashMethodId = value;
                    RaisePropertyChanged(() => PackUltrasonicWashMethodId);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Washer and autoclave program types set their Is-Remove flags from the chosen entry, but
        /// ClearRemovedSettings does not null these two ids.
        /// </summary>
        public Guid? PackWasherProgramTypeId
        {
            get { return Model.PackWasherProgramTypeId; }
            set
            {
                if (Model.PackWasherProgramTypeId != value)
                {
                    this.Model.IsRemoveWasherProgramType = this.WasherProgramTypes.SingleOrDefault(x => x.Id == value) is { } washerX && washerX.Name == LookupNameEnum.ClearAll;
                    Model.PackWasherProgramTypeId = value;
                    RaisePropertyChanged(() => PackWasherProgramTypeId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public Guid? PackAutoclaveProgramTypeId
        {
            get { return Model.PackAutoclaveProgramTypeId; }
            set
            {
                if (Model.PackAutoclaveProgramTypeId != value)
                {
                    this.Model.IsRemoveAutoclaveProgramType = this.AutoclaveProgramTypes.SingleOrDefault(x => x.Id == value) is { } autoX && autoX.Name == LookupNameEnum.ClearAll;
                    Model.PackAutoclaveProgramTypeId = value;
                    RaisePropertyChanged(() => PackAutoclaveProgramTypeId);
                    RaiseCanOverrideSave();
                }
            }
        }

        public bool? AutoclaveOptionalAfterVacPack
        {
            get { return Model.AutoclaveOptionalAfterVacPack; }
            set
            {
                if (Model.AutoclaveOptionalAfterVacPack != value)
                {
                    Model.AutoclaveOptionalAfterVacPack = value;
                    RaisePropertyChanged(() => AutoclaveOptionalAfterVacPack);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// TraySMV and TrayCost are nullable floats compared with !=, so any change in the stored
        /// value counts as a change.
        /// </summary>
        public float? TraySMV
        {
            get { return Model.TraySMV; }
            set
            {
                if (Model.TraySMV != value)
                {
                    Model.TraySMV = value;
                    RaisePropertyChanged(() => TraySMV);
                    RaiseCanOverrideSave();
                }
            }
        }

        public float? TrayCost
        {
            get { return Model.TrayCost; }
            set
            {
                if (Model.TrayCost != value)
                {
                    Model.TrayCost = value;
                    RaisePropertyChanged(() => TrayCost);
                    RaiseCanOverrideSave();
                }
            }
        }

        public int? ComplexityRating
        {
            get { return Model.ComplexityRating; }
            set
            {
                if (Model.ComplexityRating != value)
                {
                    Model.ComplexityRating = value;
                    RaisePropertyChanged(() => ComplexityRating);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// IsPackValueOnly and IsIncludeStockTotal are always complements, or both null. For
        /// example, setting true here stores false for including stock.
        /// </summary>
        public bool? IsPackValueOnly
        {
            get { return _isPackValueOnly; }
            set
            {
                if (_isPackValueOnly != value)
                {
                    _isPackValueOnly = value;
                    // Sets the other property through its setter so IncludeStockInRating is
                    // written to the model. That setter changes only the backing field here, so
                    // the two do not keep calling each other.
                    IsIncludeStockTotal = value.HasValue ? !value.Value : (bool?)null;
                    RaisePropertyChanged(() => IsPackValueOnly);
                    RaisePropertyChanged(() => IsIncludeStockTotal);
                    RaiseCanOverrideSave();
                }
            }
        }

        public bool? IsIncludeStockTotal
        {
            get { return _isIncludeStockTotal; }
            set
            {
                if (_isIncludeStockTotal != value)
                {
                    _isIncludeStockTotal = value;
                    // The backing field is set directly to avoid calling back into the
                    // IsPackValueOnly setter.
                    _isPackValueOnly = value.HasValue ? !value.Value : (bool?)null;
                    this.Model.IncludeStockInRating = _isIncludeStockTotal;
                    RaisePropertyChanged(() => IsIncludeStockTotal);
                    RaisePropertyChanged(() => IsPackValueOnly);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Reading this property goes through GetComment, so the first read adds an empty slot with
        /// Index 0 to Model.BulkComments. The argument passed to RaiseCanOverrideSave is ignored.
        /// </summary>
        public string Comment1Text
        {
            get { return GetCommentText(0); }
            set
            {
                SetCommentText(0, value, () => Comment1Text);
                RaiseCanOverrideSave(Model.BulkComments);
            }
        }

        /// <summary>
        /// Label and checklist flags sit on the same comment slot as the text, so clearing one
        /// field leaves the other two as they were.
        /// </summary>
        public bool? Comment1IsLabel
        {
            get { return GetCommentIsLabel(0); }
            set
            {
                SetCommentIsLabel(0, value, () => Comment1IsLabel);
                RaiseCanOverrideSave();
            }
        }

        public bool? Comment1IsCheckList
        {
            get { return GetCommentIsCheckList(0); }
            set
            {
                SetCommentIsCheckList(0, value, () => Comment1IsCheckList);
                RaiseCanOverrideSave();
            }
        }

        /// <summary>
        /// Slot 1 in BulkComments. The Comment2 and Comment3 groups work like Comment1, with
        /// indexes 1 and 2.
        /// </summary>
        public string Comment2Text
        {
            get { return GetCommentText(1); }
            set
            {
                SetCommentText(1, value, () => Comment2Text);
                RaiseCanOverrideSave();
            }
        }

        public bool? Comment2IsLabel
        {
            get { return GetCommentIsLabel(1); }
            set
            {
                SetCommentIsLabel(1, value, () => Comment2IsLabel);
                RaiseCanOverrideSave();
            }
        }

        public bool? Comment2IsCheckList
        {
            get { return GetCommentIsCheckList(1); }
            set
            {
                SetCommentIsCheckList(1, value, () => Comment2IsCheckList);
                RaiseCanOverrideSave();
            }
        }

        public string Comment3Text
        {
            get { return GetCommentText(2); }
            set
            {
                SetCommentText(2, value, () => Comment3Text);
                RaiseCanOverrideSave();
            }
        }

        public bool? Comment3IsLabel
        {
            get { return GetCommentIsLabel(2); }
            set
            {
                SetCommentIsLabel(2, value, () => Comment3IsLabel);
                RaiseCanOverrideSave();
            }
        }

        public bool? Comment3IsCheckList
        {
            get { return GetCommentIsCheckList(2); }
            set
            {
                SetCommentIsCheckList(2, value, () => Comment3IsCheckList);
                RaiseCanOverrideSave();
            }
        }

        /// <summary>
        /// Bound to the alert grid. The CollectionChanged handler is attached to the list created
        /// in the constructor.
        /// </summary>
        public ObservableCollection<PackAlertDTO> Alerts
        {
            get { return _alerts; }
            set
            {
                if (_alerts != value)
                {
                    _alerts = value;
                    RaisePropertyChanged(() => Alerts);
                }
            }
        }

        /// <summary>
        /// IsUpdateEnabled is refreshed even when the selection is unchanged, because that call
        /// sits outside the if block.
        /// </summary>
        public PackAlertDTO SelectedAlert
        {
            get { return _selectedAlert; }
            set
            {
                if (_selectedAlert != value)
                {
                    _selectedAlert = value;

                    _editAlertCommand.RaiseCanExecuteChanged();
                    _deleteAlertCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(() => SelectedAlert);
                }
                RaiseCanOverrideSave();
            }
        }

        /// <summary>
        /// A value here makes TrackingValidation ask the server during Save, while null skips the
        /// check. IsUpdateEnabled is refreshed even when the value is unchanged.
        /// </summary>
        public bool? IsTrackable
        {
            get { return Model.IsTrackable; }
            set
            {
                if (Model.IsTrackable != value)
                {
                    Model.IsTrackable = value;
                    RaisePropertyChanged(() => IsTrackable);
                }
                RaiseCanOverrideSave();
            }
        }

        public bool? MustSetCheckWashArea
        {
            get { return Model.MustSetCheckWashArea; }
            set
            {
                if (Model.MustSetCheckWashArea != value)
                {
                    Model.MustSetCheckWashArea = value;
                    RaisePropertyChanged(() => MustSetCheckWashArea);
                    RaiseCanOverrideSave();
                }
            }
        }

        public bool? MustInspectWashArea
        {
            get { return Model.MustInspectWashArea; }
            set
            {
                if (Model.MustInspectWashArea != value)
                {
                    Model.MustInspectWashArea = value;
                    RaisePropertyChanged(() => MustInspectWashArea);
                    RaiseCanOverrideSave();
                }
            }
        }

        public bool? MustInspectIAP
        {
            get { return Model.MustInspectIAP; }
            set
            {
                if (Model.MustInspectIAP != value)
                {
                    Model.MustInspectIAP = value;
                    RaisePropertyChanged(() => MustInspectIAP);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Also raises MustInspectIAP so anything bound to that property is read again when packing
        /// is skipped or restored.
        /// </summary>
        public bool? IsPackingSkipped
        {
            get { return Model.IsPackingSkipped; }
            set
            {
                if (Model.IsPackingSkipped != value)
                {
                    Model.IsPackingSkipped = value;
                    RaisePropertyChanged(() => IsPackingSkipped);
                    RaisePropertyChanged(() => MustInspectIAP);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Set on navigation from the EUMDR module name setting and shown only through
        /// RegistrationBodyLabelText.
        /// </summary>
        string _registrationBodyLabelText;

        /// <summary>
        /// Computed on each get. Before navigation the field is null, so the label reads "Print
        /// Marking" with two spaces.
        /// </summary>
        public string RegistrationBodyLabelText
        {
            get { return "Print " + _registrationBodyLabelText + " Marking"; }
        }

        public bool? IsCEMarkPrinted
        {
            get { return Model.IsCEMarkPrinted; }
            set
            {
                if (Model.IsCEMarkPrinted != value)
                {
                    Model.IsCEMarkPrinted = value;
                    RaisePropertyChanged(() => IsCEMarkPrinted);
                    RaiseCanOverrideSave();
                }
            }
        }

        public bool? IsSingleUsePrinted
        {
            get { return Model.IsSingleUsePrinted; }
            set
            {
                if (Model.IsSingleUsePrinted != value)
                {
                    Model.IsSingleUsePrinted = value;
                    RaisePropertyChanged(() => IsSingleUsePrinted);
                    RaiseCanOverrideSave();
                }
            }
        }

        public bool? IsPatientIdRequired
        {
            get { return Model.IsPatientIdRequired; }
            set
            {
                if (Model.IsPatientIdRequired != value)
                {
                    Model.IsPatientIdRequired = value;
                    RaisePropertyChanged(() => IsPatientIdRequired);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// View-only state. Save maps these two flags to Model.IsVersioningRequired, and
        /// ClearSelection clears both together under one key.
        /// </summary>
        public bool? IsVersioningContentsChange
        {
            get { return _isVersioningContentsChange; }
            set
            {
                if (_isVersioningContentsChange != value)
                {
                    _isVersioningContentsChange = value;
                    RaisePropertyChanged(() => IsVersioningContentsChange);
                }
            }
        }

        public bool? IsVersioningAnyProperty
        {
            get { return _isVersioningAnyProperty; }
            set
            {
                if (_isVersioningAnyProperty != value)
                {
                    _isVersioningAnyProperty = value;
                    RaisePropertyChanged(() => IsVersioningAnyProperty);
                }
            }
        }

        /// <summary>
        /// Like IsTrackable, this setter refreshes IsUpdateEnabled even when the value is
        /// unchanged.
        /// </summary>
        public int? ShelfLifeOverride
        {
            get { return Model.ShelfLifeOverride; }
            set
            {
                if (Model.ShelfLifeOverride != value)
                {
                    Model.ShelfLifeOverride = value;
                    RaisePropertyChanged(() => ShelfLifeOverride);
                }
                RaiseCanOverrideSave();
            }
        }

        public Guid? TheatreItemGroupId
        {
            get { return Model.TheatreItemGroupId; }
            set
            {
                if (Model.TheatreItemGroupId != value)
                {
                    this.Model.IsRemoveTheatreItemGroup = value.HasValue && value == _removedTheatreItemGroupId;
                    Model.TheatreItemGroupId = value;
                    RaisePropertyChanged(() => TheatreItemGroupId);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// The three record flags write to the model but do not refresh IsUpdateEnabled.
        /// </summary>
        public bool? IsRecordValve
        {
            get { return Model.IsRecordValve; }
            set
            {
                if (Model.IsRecordValve != value)
                {
                    Model.IsRecordValve = value;
                    RaisePropertyChanged(() => IsRecordValve);
                }
            }
        }

        public bool? IsRecordLeak
        {
            get { return Model.IsRecordLeak; }
            set
            {
                if (Model.IsRecordLeak != value)
                {
                    Model.IsRecordLeak = value;
                    RaisePropertyChanged(() => IsRecordLeak);
                }
            }
        }

        public bool? IsRecordInspection
        {
            get { return Model.IsRecordInspection; }
            set
            {
                if (Model.IsRecordInspection != value)
                {
                    Model.IsRecordInspection = value;
                    RaisePropertyChanged(() => IsRecordInspection);
                }
            }
        }

        /// <summary>
        /// The label and checklist counts are nullable, so null leaves the count unset in the bulk
        /// model.
        /// </summary>
        public int? NoOfCheckLists
        {
            get { return Model.NoOfCheckLists; }
            set
            {
                if (Model.NoOfCheckLists != value)
                {
                    Model.NoOfCheckLists = value;
                    RaisePropertyChanged(() => NoOfCheckLists);
                    RaiseCanOverrideSave();
                }
            }
        }

        public int? NoOfMainLabels
        {
            get { return Model.NoOfMainLabels; }
            set
            {
                if (Model.NoOfMainLabels != value)
                {
                    Model.NoOfMainLabels = value;
                    RaisePropertyChanged(() => Model.NoOfMainLabels);
                    RaiseCanOverrideSave();
                }
            }
        }

        public int? NoOfSecondaryLabels
        {
            get { return Model.NoOfSecondaryLabels; }
            set
            {
                if (Model.NoOfSecondaryLabels != value)
                {
                    Model.NoOfSecondaryLabels = value;
                    RaisePropertyChanged(() => Model.NoOfSecondaryLabels);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Heavy, priority, missing items and free format label counts do not refresh
        /// IsUpdateEnabled when changed.
        /// </summary>
        public int? NoOfHeavyLabels
        {
            get { return Model.NoOfHeavyLabels; }
            set
            {
                if (Model.NoOfHeavyLabels != value)
                {
                    Model.NoOfHeavyLabels = value;
                    RaisePropertyChanged(() => Model.NoOfHeavyLabels);
                }
            }
        }

        public int? NoOfPriorityLabels
        {
            get { return Model.NoOfPriorityLabels; }
            set
            {
                if (Model.NoOfPriorityLabels != value)
                {
                    Model.NoOfPriorityLabels = value;
                    RaisePropertyChanged(() => Model.NoOfPriorityLabels);
                }
            }
        }

        public int? NoOfMissingItemsLabels
        {
            get { return Model.NoOfMissingItemsLabels; }
            set
            {
                if (Model.NoOfMissingItemsLabels != value)
                {
                    Model.NoOfMissingItemsLabels = value;
                    RaisePropertyChanged(() => Model.NoOfMissingItemsLabels);
                }
            }
        }

        public int? NoOfFreeFormatLabels
        {
            get { return Model.NoOfFreeFormatLabels; }
            set
            {
                if (Model.NoOfFreeFormatLabels != value)
                {
                    Model.NoOfFreeFormatLabels = value;
                    RaisePropertyChanged(() => Model.NoOfFreeFormatLabels);
                }
            }
        }

        public bool? PrintTrayFlyer
        {
            get { return Model.PrintTrayFlyer; }
            set
            {
                if (Model.PrintTrayFlyer != value)
                {
                    Model.PrintTrayFlyer = value;
                    RaisePropertyChanged(() => PrintTrayFlyer);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Stored in _SLADays rather than on the model. For example, SLADays 2 with SLAHours 5
        /// becomes Model.SLAPeriod 53 at save.
        /// </summary>
        public int? SLADays
        {
            get { return _SLADays; }
            set
            {
                if (_SLADays != value)
                {
                    _SLADays = value;
                    RaisePropertyChanged(() => SLADays);
                    RaiseCanOverrideSave();
                }
            }
        }

        public int? SLAHours
        {
            get { return _SLAHours; }
            set
            {
                if (_SLAHours != value)
                {
                    _SLAHours = value;
                    RaisePropertyChanged(() => SLAHours);
                    RaiseCanOverrideSave();
                }
            }
        }

        public int? SLAPriorityDays
        {
            get { return _SLAPriorityDays; }
            set
            {
                if (_SLAPriorityDays != value)
                {
                    _SLAPriorityDays = value;
                    RaisePropertyChanged(() => SLAPriorityDays);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// The priority pair is combined the same way into Model.SLAPriorityPeriod.
        /// </summary>
        public int? SLAPriorityHours
        {
            get { return _SLAPriorityHours; }
            set
            {
                if (_SLAPriorityHours != value)
                {
                    _SLAPriorityHours = value;
                    RaisePropertyChanged(() => SLAPriorityHours);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Unlike the periods, breach hours go straight to Model.SLABreachTime with no days part
        /// and no conversion.
        /// </summary>
        public int? SLABreachHours
        {
            get { return Model.SLABreachTime; }
            set
            {
                if (Model.SLABreachTime != value)
                {
                    Model.SLABreachTime = value;
                    RaisePropertyChanged(() => SLABreachHours);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Writes to the model at once, with no conversion step at save.
        /// </summary>
        public bool? SLASetPriority
        {
            get { return Model.SLASetPriority; }
            set
            {
                if (Model.SLASetPriority != value)
                {
                    Model.SLASetPriority = value;
                    RaisePropertyChanged(() => SLASetPriority);
                    RaiseCanOverrideSave();
                }
            }
        }

        /// <summary>
        /// Replacing the list raises a change only when a different instance is assigned. Edits
        /// inside the same collection are reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> PackItemTypes
        {
            get { return _packItemTypes; }
            set
            {
                if (_packItemTypes != value)
                {
                    _packItemTypes = value;
                    RaisePropertyChanged(() => PackItemTypes);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackItemSizes
        {
            get { return _packItemSizes; }
            set
            {
                if (_packItemSizes != value)
                {
                    _packItemSizes = value;
                    RaisePropertyChanged(() => PackItemSizes);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackSpecialities
        {
            get { return _packSpecialities; }
            set
            {
                if (_packSpecialities != value)
                {
                    _packSpecialities = value;
                    RaisePropertyChanged(() => PackSpecialities);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackGroups
        {
            get { return _packGroups; }
            set
            {
                if (_packGroups != value)
                {
                    _packGroups = value;
                    RaisePropertyChanged(() => PackGroups);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> TransferPoints
        {
            get { return _transferPoints; }
            set
            {
                if (_transferPoints != value)
                {
                    _transferPoints = value;
                    RaisePropertyChanged(() => TransferPoints);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> Suppliers
        {
            get { return _suppliers; }
            set
            {
                if (_suppliers != value)
                {
                    _suppliers = value;
                    RaisePropertyChanged(() => Suppliers);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackManufacturers
        {
            get { return _packManufacturers; }
            set
            {
                if (_packManufacturers != value)
                {
                    _packManufacturers = value;
                    RaisePropertyChanged(() => PackManufacturers);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackModels
        {
            get { return _packModels; }
            set
            {
                if (_packModels != value)
                {
                    _packModels = value;
                    RaisePropertyChanged(() => PackModels);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackCategories
        {
            get { return _packCategories; }
            set
            {
                if (PackCategories != value)
                {
                    _packCategories = value;
                    RaisePropertyChanged(() => PackCategories);
                }
            }
        }

        /// <summary>
        /// The source for SecondarySterileMethods. Replacing this list does not rebuild the
        /// secondary list; that happens only in CheckSecondarySterileMethod.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> PackSterileMethods
        {
            get { return _packSterileMethods; }
            set
            {
                if (_packSterileMethods != value)
                {
                    _packSterileMethods = value;
                    RaisePropertyChanged(() => PackSterileMethods);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> SecondarySterileMethods
        {
            get { return _secondarySterileMethods; }
            set
            {
                if (_secondarySterileMethods != value)
                {
                    _secondarySterileMethods = value;
                    RaisePropertyChanged(() => SecondarySterileMethods);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackWashMethods
        {
            get { return _packWashMethods; }
            set
            {
                if (_packWashMethods != value)
                {
                    _packWashMethods = value;
                    RaisePropertyChanged(() => PackWashMethods);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> WasherProgramTypes
        {
            get { return _washerProgramTypes; }
            set
            {
                if (_washerProgramTypes != value)
                {
                    _washerProgramTypes = value;
                    RaisePropertyChanged(() => WasherProgramTypes);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> AutoclaveProgramTypes
        {
            get { return _autoclaveProgramTypes; }
            set
            {
                if (_autoclaveProgramTypes != value)
                {
                    _autoclaveProgramTypes = value;
                    RaisePropertyChanged(() => AutoclaveProgramTypes);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackRatings
        {
            get { return _packRatings; }
            set
            {
                if (_packRatings != value)
                {
                    _packRatings = value;
                    RaisePropertyChanged(() => PackRatings);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackSkillLevels
        {
            get { return _packSkillLevels; }
            set
            {
                if (_packSkillLevels != value)
                {
                    _packSkillLevels = value;
                    RaisePropertyChanged(() => PackSkillLevels);
                }
            }
        }

        /// <summary>
        /// The Id and Code of these items are used by OwnerSiteCheck. A selected owner site id must
        /// be present here.
        /// </summary>
        public ObservableCollection<ForeignKeyItemWithCode> OwnerSiteLocations
        {
            get { return _ownerSiteLocations; }
            set
            {
                if (_ownerSiteLocations != value)
                {
                    _ownerSiteLocations = value;
                    RaisePropertyChanged(() => OwnerSiteLocations);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> TheatreItemGroups
        {
            get { return _theatreItemGroups; }
            set
            {
                if (_theatreItemGroups != value)
                {
                    _theatreItemGroups = value;
                    RaisePropertyChanged(() => TheatreItemGroups);
                }
            }
        }

        #endregion

        #region Methods


        /// <summary>
        /// Goes through GetComment, so reading a slot that is not there adds an empty comment with
        /// that Index to Model.BulkComments.
        /// </summary>
        string GetCommentText(int? index)
        {
            var comment = GetComment(index);

            return comment == null ? (string)null : comment.Text;
        }

        /// <summary>
        /// The caller's property expression is raised, so the notification names the screen
        /// property such as Comment2Text, not the DTO field.
        /// </summary>
        void SetCommentText<T>(int index, string value, Expression<Func<T>> propertyExpression)
        {
            var comment = GetComment(index);

            if (comment.Text != value)
            {
                comment.Text = value;
                RaisePropertyChanged(propertyExpression);
            }
        }

        /// <summary>
        /// Returns the slot's IsLabel as stored, including null when it was never set or has been
        /// cleared.
        /// </summary>
        bool? GetCommentIsLabel(int index)
        {
            var comment = GetComment(index);

            return comment == null || !comment.IsLabel.HasValue ? (bool?)null : comment.IsLabel.Value;
        }

        /// <summary>
        /// Like SetCommentText, this changes the slot in place inside Model.BulkComments, so the
        /// change goes with the model on save.
        /// </summary>
        void SetCommentIsLabel<T>(int index, bool? value, Expression<Func<T>> propertyExpression)
        {
            var comment = GetComment(index);

            if (comment.IsLabel != value)
            {
                comment.IsLabel = value;
                RaisePropertyChanged(propertyExpression);
            }
        }

        bool? GetCommentIsCheckList(int index)
        {
            var comment = GetComment(index);

            return comment == null || !comment.IsCheckList.HasValue ? (bool?)null : comment.IsCheckList.Value;
        }

        void SetCommentIsCheckList<T>(int index, bool? value, Expression<Func<T>> propertyExpression)
        {
            var comment = GetComment(index);

            if (comment.IsCheckList != value)
            {
                comment.IsCheckList = value;
                RaisePropertyChanged(propertyExpression);
            }
        }

        /// <summary>
        /// Comments are addressed by Index. A missing slot is created and added to BulkComments on
        /// first access, so even a getter can grow the list.
        /// </summary>
        BulkUpdatePackCommentDTO GetComment(int? index)
        {
            // Matches on Index, not on position, so slots are found whatever their order. For
            // example, touching Comment3 first appends Index 2 before Index 0 exists.
            var comment = Model.BulkComments.FirstOrDefault(c => c.Index == index);

            if (comment == null)
            {
                comment = new BulkUpdatePackCommentDTO { Index = index };

                Model.BulkComments.Add(comment);
            }

            return comment;
        }

        /// <summary>
        /// Raised for each change to the bound alert list, including the RemoveAt and Insert pair
        /// in UpdateAlerts.
        /// </summary>
        void Alerts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsUpdateEnabled);
        }

        /// <summary>
        /// An alert found in Model.Alerts is replaced at the same position in both lists. Otherwise
        /// it is appended to both, so the two lists keep the same order.
        /// </summary>
        void UpdateAlerts(PackAlertDTO alert)
        {
            // IndexOf uses the DTO's Equals. With reference equality, an edit is matched only when
            // the popup publishes the same instance that InitAlerts or an earlier add put in
            // Model.Alerts.
            var index = Model.Alerts.IndexOf(alert);
            if (index >= 0)
            {
                Model.Alerts[index] = alert;
                // RemoveAt followed by Insert makes the bound collection raise change events, so
                // the grid refreshes the edited row.
                Alerts.RemoveAt(index);
                Alerts.Insert(index, alert);
            }
            else
            {
                // New alerts go to the end of both lists, so an index in Model.Alerts still points
                // at the same alert in Alerts.
                Model.Alerts.Add(alert);
                Alerts.Add(alert);
            }
            RaisePropertyChanged(() => IsUpdateEnabled);
        }

        /// <summary>
        /// Matches exactly the nine screen properties that GetCommentPropertyName can map, three
        /// per slot.
        /// </summary>
        bool IsCommentProperty(string propertyName)
        {
            return
                propertyName == GetPropertyName(() => Comment1Text) ||
                propertyName == GetPropertyName(() => Comment1IsLabel) ||
                propertyName == GetPropertyName(() => Comment1IsCheckList) ||
                propertyName == GetPropertyName(() => Comment2Text) ||
                propertyName == GetPropertyName(() => Comment2IsLabel) ||
                propertyName == GetPropertyName(() => Comment2IsCheckList) ||
                propertyName == GetPropertyName(() => Comment3Text) ||
                propertyName == GetPropertyName(() => Comment3IsLabel) ||
                propertyName == GetPropertyName(() => Comment3IsCheckList);
        }

        /// <summary>
        /// Validates the whole comment collection, then keeps only the errors for the one comment
        /// field named.
        /// </summary>
        FluentValidation.Results.ValidationResult ValidateCommentProperty(string propertyName, string ruleSet)
        {
            // The lambda parameter named Model only names the path; it does not read this view
            // model's Model. The whole collection is validated because errors come back under
            // indexed paths.
            var result = Validate(GetModelPropertyName(Model => Model.Comments), ruleSet);

            // Errors are kept only when their PropertyName equals the mapped path, so errors for
            // other slots or fields are dropped.
            return new ValidationResult(result.Errors.Where(e => e.PropertyName == GetCommentPropertyName(propertyName)));
        }

        /// <summary>
        /// Maps a screen property name to the validator's comment path. For example,
        /// "Comment2IsLabel" becomes "&lt;Comments&gt;[1].IsLabel", where the slot is the digit
        /// minus one.
        /// </summary>
        string GetCommentPropertyName(string propertyName)
        {
            // Only the first digit is read, so this format supports at most nine comment slots. A
            // name that starts with a digit or has no digit throws.
            var index = propertyName.IndexOfAny(new[] { '1', '2', '3', '4', '5', '6', '7', '8', '9' });

            // IndexOfAny returns -1 when there is no digit and 0 when the name starts with one,
            // and both are caught here.
            if (index < 1)
            {
                throw new ArgumentException("Property name not of the expected format Comment<Index><PropertyName>");
            }

            // For example, "Comment3Text" has its digit at position 7, giving slot 3 minus 1 = 2
            // and the tail "Text", so the result is the Comments path followed by "[2].Text".
            return string.Format("{0}[{1}].{2}",
                GetModelPropertyName(Model => Model.Comments),
                int.Parse(propertyName.Substring(index, 1)) - 1,
                propertyName.Substring(index + 1, propertyName.Length - (index + 1)));
        }

        /// <summary>
        /// Keeps the secondary method valid against the primary one. It cannot equal the primary,
        /// and it is disabled and cleared when the primary is the None entry.
        /// </summary>
        private void CheckSecondarySterileMethod()
        {
            // Runs first, so a secondary equal to the new primary is cleared before the new list,
            // which leaves out the primary, is built.
            if(SecondarySterileMethodId.HasValue && PackSterileMethodId.HasValue && PackSterileMethodId == SecondarySterileMethodId)
            {
                SecondarySterileMethodId = null;
            }

            if (PackSterileMethodId.HasValue)
            {
                // Compares by id against the full PackSterileMethods list, not the filtered
                // secondary list.
                var sterileMethod = this.PackSterileMethods.FirstOrDefault(x => x.Id == PackSterileMethodId);

                // If the primary id is not in PackSterileMethods, sterileMethod is null. The check
                // then fails and the secondary method stays enabled.
                if(sterileMethod?.Name == LookupNameEnum.None)
                {
                    // The secondary is cleared through its setter, so the change is raised and
                    // IsUpdateEnabled is refreshed.
                    SecondarySterileMethodId = null;
                    EnableSecondarySterileMethod = false;
                }
                else
                {
                    // For example, with primary Steam and methods None, Steam and Plasma, the
                    // secondary list becomes Plasma only.
                    EnableSecondarySterileMethod = true;
                    // A new collection is built each time, not filtered in place, so the binding
                    // sees a fresh list without the None entry and without the current primary.
                    this.SecondarySterileMethods = new ObservableCollection<LookupHeaderDTO>(this.PackSterileMethods.Where(x => x.Name != LookupNameEnum.None && x.Id != PackSterileMethodId));
                }
            }
            else
            {
                // With no primary chosen, every method except None is offered as secondary.
                EnableSecondarySterileMethod = true;
                this.SecondarySterileMethods = new ObservableCollection<LookupHeaderDTO>(this.PackSterileMethods.Where(x => x.Name != LookupNameEnum.None));
            }
        }

        /// <summary>
        /// Always returns true, so IsUpdateEnabled is always on. The RaiseCanOverrideSave calls
        /// only make the binding read it again.
        /// </summary>
        bool CanOverrideSaveCommand(object item = null)

        {
            return true;
        }


        /// <summary>
        /// Read by the save button binding. RaiseCanOverrideSave and the alert handlers raise this
        /// name so the binding reads it again.
        /// </summary>
        public bool IsUpdateEnabled
        {
            get
            {
                return CanOverrideSaveCommand();
            }
        }

        /// <summary>
        /// A null context tells the popup it is adding a new alert.
        /// </summary>
        private void AddAlert()
        {
            AddEditAlert(null);
        }

        private void EditAlert()
        {
            // Guards against the command being run with no selection, such as through a direct
            // call that skips CanExecute.
            if (!CanEditAlert())
            {
                throw new InvalidOperationException();
            }
            AddEditAlert(SelectedAlert);
        }

        private bool CanEditAlert()
        {
            return SelectedAlert != null;
        }

        /// <summary>
        /// A null context opens the popup for a new alert. MultiUpdateMode tells the alert view it
        /// is editing a bulk update.
        /// </summary>
        private void AddEditAlert(object context)
        {
            // UriQuery carries name and value pairs to the target view. Only this one flag is
            // sent.
            var parameters = new UriQuery();
            parameters.Add("MultiUpdateMode", "true");
            // The popup opens in PopupRegion. Edits come back through the PackAlertDTO event that
            // UpdateAlerts handles, not from this call.
            NavigateToView(RegionNames.PopupRegion, ViewNames.AddEditAlertView, parameters, context);
        }

        /// <summary>
        /// Removes the alert from both Model.Alerts and the bound Alerts list. Removing it from
        /// only one would leave the saved list and the displayed list out of step.
        /// </summary>
        private void DeleteAlert()
        {
            // Same guard as EditAlert, so a call with no selection throws before the prompt is
            // shown.
            if (!CanDeleteAlert())
            {
                throw new InvalidOperationException();
            }

            // SelectedAlert is read again inside the callback, so the alert removed is the one
            // selected when the user answers.
            RaiseConfirmInteractionRequest(
                "Delete Alert",
                string.Format("Are you sure you wish to delete the alert '{0}'", SelectedAlert.FlagMessage),
                confirmed =>
                {
                    if (confirmed)
                    {
                        // Removing from Alerts raises CollectionChanged, which refreshes
                        // IsUpdateEnabled through Alerts_CollectionChanged.
                        Model.Alerts.Remove(SelectedAlert);
                        Alerts.Remove(SelectedAlert);
                    }
                });
        }

        private bool CanDeleteAlert()
        {
            return SelectedAlert != null;
        }

        /// <summary>
        /// The string argument comes from the view's clear buttons. Most cases use nameof, but the
        /// grouped cases match literal keys such as "Comment1Clear" and "SLAPeriod". An unknown key
        /// does nothing.
        /// </summary>
        private void ClearSelection(string obj)
        {
            // Each case assigns through the property setter, so notifications, clear-all flags and
            // follow-up checks run as for a user edit. For example, clearing PackSterileMethodId
            // rebuilds the secondary list.
            switch (obj)
            {
                case nameof(PackItemTypeId):
                    this.PackItemTypeId = null;
                    break;
                case nameof(PackItemSizeId):
                    PackItemSizeId = null;
                    break;
                case nameof(SpecialityId):
                    SpecialityId = null;
                    break;
                case nameof(PackSkillLevelId):
                    PackSkillLevelId = null;
                    break;
                case nameof(PackCategoryId):
                    PackCategoryId = null;
                    break;
                case nameof(PackGroupId):
                    PackGroupId = null;
                    break;
                case nameof(DefaultTransferPointId):
                    DefaultTransferPointId = null;
                    break;
                case nameof(PackSterileMethodId):
                    PackSterileMethodId = null;
                    break;
                case nameof(SecondarySterileMethodId):
                    SecondarySterileMethodId = null;
                    break;
                case nameof(PackManualWashMethodId):
                    PackManualWashMethodId = null;
                    break;
                case nameof(PackMachineWashMethodId):
                    PackMachineWashMethodId = null;
                    break;
                case nameof(PackUltrasonicWashMethodId):
                    PackUltrasonicWashMethodId = null;
                    break;
                case nameof(PackRatingId):
                    PackRatingId = null;
                    break;
                case nameof(PackModelId):
                    PackModelId = null;
                    break;
                case nameof(PackManufacturerId):
                    PackManufacturerId = null;
                    break;
                case nameof(Temp):
                    Temp = null;
                    break;
                case nameof(OwnerSiteId):
                    OwnerSiteId = null;
                    break;
                case nameof(TrayCost):
                    TrayCost = null;
                    break;
                case nameof(TraySMV):
                    TraySMV = null;
                    break;
                case nameof(NoOfSecondaryLabels):
                    NoOfSecondaryLabels = null;
                    break;
                case nameof(NoOfMainLabels):
                    NoOfMainLabels = null;
                    break;
                case nameof(NoOfCheckLists):
                    NoOfCheckLists = null;
                    break;
                case nameof(PrintTrayFlyer):
                    PrintTrayFlyer = null;
                    break;
                case nameof(IsPatientIdRequired):
                    IsPatientIdRequired = null;
                    break;
                case nameof(IsTrackable):
                    IsTrackable = null;
                    break;
                case nameof(MustSetCheckWashArea):
                    MustSetCheckWashArea = null;
                    break;
                case nameof(MustInspectWashArea):
                    MustInspectWashArea = null;
                    break;
                case nameof(MustInspectIAP):
                    MustInspectIAP = null;
                    break;
                case nameof(IsPackingSkipped):
                    IsPackingSkipped = null;
                    break;
                // One button clears both versioning choices, so Save then leaves
                // IsVersioningRequired as it was.
                case "IsVersioningRequired":
                    IsVersioningAnyProperty = null;
                    IsVersioningContentsChange = null;
                    break;
                case nameof(IsCEMarkPrinted):
                    IsCEMarkPrinted = null;
                    break;
                case nameof(IsSingleUsePrinted):
                    IsSingleUsePrinted = null;
                    break;
                case nameof(ShelfLifeOverride):
                    ShelfLifeOverride = null;
                    break;
                case nameof(IsRecordValve):
                    IsRecordValve = null;
                    break;
                case nameof(IsRecordLeak):
                    IsRecordLeak = null;
                    break;
                case nameof(IsRecordInspection):
                    IsRecordInspection = null;
                    break;
                case "Comment1Clear":
                    Comment1Text = null;
                    Comment1IsLabel = null;
                    Comment1IsCheckList = null;
                    break;
                case "Comment2Clear":
                    Comment2Text = null;
                    Comment2IsLabel = null;
                    Comment2IsCheckList = null;
                    break;
                case "Comment3Clear":
                    Comment3Text = null;
                    Comment3IsLabel = null;
                    Comment3IsCheckList = null;
                    break;
                // Both the setters and the backing fields are cleared. Only the fields feed
                // SetSLASettings.
                case "SLAPeriod":
                    SLADays = null;
                    SLAHours = null;
                    _SLADays = null;
                    _SLAHours = null;
                    break;
                case "SLAPriorityPeriod":
                    SLAPriorityDays = null;
                    SLAPriorityHours = null;
                    _SLAPriorityDays = null;
                    _SLAPriorityHours = null;
                    break;
                case nameof(SLASetPriority):
                    SLASetPriority = null;
                    break;
                case nameof(SLABreachHours):
                    SLABreachHours = null;
                    break;
                case nameof(TheatreItemGroupId):
                    TheatreItemGroupId = null;
                    break;
                case nameof(ComplexityRating):
                    ComplexityRating = null;
                    break;
                // Clearing IsPackValueOnly also nulls the stock flag through its setter, so the
                // second assignment makes no further change.
                case "IncludeStockTotal":
                    IsPackValueOnly = null;
                    IsIncludeStockTotal = null;
                    break;
                case nameof(NoOfHeavyLabels):
                    NoOfHeavyLabels = null;
                    break;
                case nameof(NoOfPriorityLabels):
                    NoOfPriorityLabels = null;
                    break;
                case nameof(NoOfMissingItemsLabels):
                    NoOfMissingItemsLabels = null;
                    break;
                case nameof(NoOfFreeFormatLabels):
                    NoOfFreeFormatLabels = null;
                    break;
                case nameof(SupplierId):
                    SupplierId = null;
                    break;
            }
        }

        /// <summary>
        /// Shows the version dialog. The "are you sure" text is added when the unique code will
        /// change or when any selected pack already requires versioning.
        /// </summary>
        private void RaiseVersioningRequest(Action<bool> callback)
        {
            // For example, with UpdateUniqueCode false and one selected grid row marked
            // IsVersioningRequired, the warning is shown. A null _packs counts as no such row.
            bool showAreYouSureMessage = Model.UpdateUniqueCode || (_packs != null && _packs.Any(p => p.IsVersioningRequired));
            // The dialog model is built on a new empty PackFullDTO, because a bulk update has no
            // single pack to show.
            this._confirmVersioningRequest.Raise(
                new VersionConfirmation { Title = "Version Information", Content = new VersioningViewModel(new PackFullDTO(), this.SettingService, this.AuthorizationService, showAreYouSureMessage) }, (confirmation) =>
                {
                    // A cancel inside the dialog ends the process without calling the callback. A
                    // plain refusal still calls the callback with false.
                    if (!((VersionConfirmation)confirmation).IsCancelProcess)
                    {
                        if (confirmation.Confirmed)
                        {
                            // The change audit fields are copied only when the user confirms. A
                            // refusal leaves whatever values Model already held.
                            var versioning = confirmation.Content as VersioningViewModel;
                            // Copied from the dialog onto the bulk model, so every pack in the
                            // request receives the same change audit values.
                            Model.ChangeImplementedBy = versioning.ChangeImplementedBy;
                            Model.ChangeReason = versioning.ChangeReason;
                            Model.ChangeRequestedBy = versioning.ChangeRequestedBy;
                        }
                        // Called with the user's answer. DispatchSaveRequest and
                        // ConfirmBackgroundProcess store it as Model.IsNewVersionRequired.
                        callback(confirmation.Confirmed);
                    }
                }
            );
        }

        /// <summary>
        /// Asks the server whether every selected pack can move to the requested trackable state.
        /// Any failures are stored in _failedPacks. Returns true when no failures come back.
        /// </summary>
        private bool TrackingValidation()
        {
            bool validationOk = true;

            // With no trackable value set there is nothing to check, so no request is sent and the
            // result is true.
            if (Model.IsTrackable.HasValue)
            {
                // _failedPacks is reset on every check so a retry does not report ids from an
                // earlier attempt.
                this._failedPacks = new List<Guid>();
                // Sends _idList as it stands, so the ids checked are the ids that would be saved.
                var checkPacks = new InventoryBulkUpdateValidateDTO { PackIds = this._idList, NewTrackableStatus = Model.IsTrackable.Value };
                // This overload returns the response directly, so Save has the server's answer
                // before it decides whether to continue.
                var result = this.DataService.DispatchRequest<InventoryBulkUpdateValidateRequest, InventoryBulkUpdateValidateResponse>(
                                   new InventoryBulkUpdateValidateRequest { CheckPacks = checkPacks });
                // Only a null or empty failure list counts as a pass.
                if (result.FailedPacks.PackIds != null && result.FailedPacks.PackIds.Any())
                {
                    validationOk = false;
                    // Holds the server's list so ShowFailedValidation can report it and
                    // UpdatePackList can remove those ids.
                    this._failedPacks = result.FailedPacks.PackIds;
                }
                return validationOk;
            }

            return validationOk;
        }



        /// <summary>
        /// Reads Model.IsTrackable.Value directly. This is only reached after TrackingValidation
        /// has seen a value, so it is never null here.
        /// </summary>
        private void ShowFailedValidation()
        {
            string message = "Unable to update Items as the following fail Tracking change validation.";
            message += Environment.NewLine + Environment.NewLine;
            // The message depends on the direction of the change: true means becoming trackable,
            // false means leaving trackable status.
            if (Model.IsTrackable.Value)
            {
                message += "The following Items are not in a suitable Position or are Soft Packs that can not have their status changed";
            }
            else
            {
                message += "Cannot change from trackable to non-trackable status unless Item is Out of Circulation for the following Items";
            }
            message += Environment.NewLine;
            // Counts the lines written so the list can stop after ten.
            int i = 0;

            // At most 10 failed packs are listed. For example, with 14 failures the message lists
            // 10 and then adds "And a further 4 Items".
            foreach (var failPack in this._failedPacks)
            {
                message += Environment.NewLine;
                // Looks up each failed id in _packs, which comes from the region context, to get
                // its code, description and position for display.
                var packInfo = this._packs.FirstOrDefault(x => x.Id == failPack);
                message += packInfo.UniqueCode + "  " + packInfo.Description + "  " + packInfo.Position;
                i++;
                // The overflow line is added only when failures remain. With exactly 10 failures
                // the loop ends without it.
                if (i == 10 && this._failedPacks.Count > i)
                {
                    // For example, with 14 failures the loop stops at i = 10 and prints 14 minus
                    // 10, which is 4.
                    message += Environment.NewLine + "And a further " + (this._failedPacks.Count - i).ToString() + " Items";
                    break;
                }
            }
            message += Environment.NewLine + Environment.NewLine;

            // Offers a partial update only if at least one selected pack passed. When every pack
            // failed, the user only sees a notification and nothing is saved.
            if (this._failedPacks.Count < this._idList.Count)
            {
                message += "Do you wish to update the validated Packs only?";

                // UpdatePackList gets the answer. Only a confirmation saves the packs that passed.
                RaiseConfirmInteractionRequest("Tracking change validation", message, UpdatePackList);
            }
            else
            {
                // No callback is given, so nothing more happens after the notice is closed.
                RaiseNotificationRequest("Tracking change validation", message);
            }
        }

        /// <summary>
        /// Runs as the confirmation callback from ShowFailedValidation. Removing the failed ids
        /// changes _idList in place, so both DispatchSaveRequest and the background path send only
        /// the remaining packs.
        /// </summary>
        private void UpdatePackList(bool confirm)
        {
            if (confirm)
            {

                // Ids that are not in _idList are passed over, because Remove only reports false
                // for them.
                foreach (Guid fail in this._failedPacks)
                {
                    this._idList.Remove(fail);
                }
                // This calls base.Save directly, not this.Save, so the versioning mapping and
                // tracking validation do not run again.
                SetSLASettings();
                // Runs after SetSLASettings and before base.Save, in the same order as Save, so
                // the model sent has SLA totals and nulled clear-all ids.
                ClearRemovedSettings();
                base.Save();
            }
        }

        /// <summary>
        /// First throws if the selected owner site is not in OwnerSiteLocations. A prompt appears
        /// only when the site has a code prefix, and the Change or Keep answer becomes
        /// Model.UpdateUniqueCode.
        /// </summary>
        private void OwnerSiteCheck()
        {
            if (Model.OwnerSiteId.HasValue)
            {
                // Uses Model.OwnerSiteId, which the OwnerSiteId setter has already written before
                // this runs.
                var siteLocation = OwnerSiteLocations.First(x => x.Id == Model.OwnerSiteId);
                // Sites with no code prefix, or only blank space, change owner silently and leave
                // UpdateUniqueCode as it was.
                if (!string.IsNullOrWhiteSpace(siteLocation.Code))
                {
                    StringBuilder message = new StringBuilder();

                    message.AppendFormat("The Item's Owner Site has changed.{0}{0}The new site has a code prefix of '{1}'.", Environment.NewLine, siteLocation.Code);
                    message.AppendFormat("{0}{0}Do you want to change the Items code to reflect the new sites prefix?", Environment.NewLine);
                    message.AppendFormat("{0}{0}It will apply these rules if the Item's owner site changes:", Environment.NewLine);
                    message.AppendFormat("{0}If the new prefix plus numeric portion is not used by another Item it will swap the prefix", Environment.NewLine);
                    message.AppendFormat("{0}If the new prefix plus numeric portion is used by another Item, the whole code will be changed to make sure it is unique:", Environment.NewLine);

                    // The answer is stored, so "Change" sets UpdateUniqueCode true, and
                    // RaiseVersioningRequest later uses it to show the warning text.
                    RaiseConfirmInteractionRequest("Owner Site Changed", message.ToString(), "Change", "Keep",
                        (c) => { Model.UpdateUniqueCode = c; } );
                }
            }
        }

        /// <summary>
        /// Clears first so a repeated call does not add the alerts twice. The same DTO instances go
        /// into both lists, which the IndexOf lookup in UpdateAlerts depends on.
        /// </summary>
        private void InitAlerts()
        {
            _alerts.Clear();
            foreach (PackAlertDTO alert in Model.Alerts)
            {
                _alerts.Add(alert);
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Every field in the bulk model starts empty, and IsDoingBulkUpdate marks the model as a
        /// bulk edit. The comment and alert lists must exist before GetComment or UpdateAlerts use
        /// them.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // Items starts empty. BulkComments holds the comment slots edited on screen, and
            // Alerts holds the alert list sent on save.
            Model = new InventoryPackFullDTO
            {
                BulkComments = new List<BulkUpdatePackCommentDTO>(),
                Alerts = new List<PackAlertDTO>(),
                Items = new List<PackItemDTO>(),
                IsDoingBulkUpdate = true,
            };
            // Runs only after Model is set, so anything it reads from the model sees the empty
            // bulk model.
            InitViewData();
        }

        /// <summary>
        /// Subscribes to alert edits from the popup. OnViewDeactivated unsubscribes, so each view
        /// instance needs one subscribe matched by one unsubscribe.
        /// </summary>
        protected override void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
        {
            // Keeps the caller's list instance, so removals made in UpdatePackList are visible
            // through the caller's reference as well.
            _idList = idList;
            Title = "Bulk Update to Item Details";
            // Read on each navigation, then raised so the print marking label shows the configured
            // name.
            _registrationBodyLabelText = _settingsService.GetStringSetting(SettingEnum.EUMDRModuleName);
            RaisePropertyChanged(() => RegistrationBodyLabelText);
            // Assigned to the backing field, so no change notification is raised here.
            _isSLAVisible = AuthorizationService.IsComplianceModuleLicenced;

            _packs = new List<InventoryGridDTO>();

            // Overwrites the empty list just created with the grid rows passed in the region
            // context. Those rows are used for the failure messages and the versioning check.
            this._packs = this.GetDataFromRegionContext<IList<InventoryGridDTO>>();

            // Must match the Unsubscribe in OnViewDeactivated: same event type and same handler.
            EventAggregator.GetEvent<CompositePresentationEvent<PackAlertDTO>>().Subscribe(UpdateAlerts);
            // Runs after Model exists, so alerts already on the model appear in the grid.
            InitAlerts();

            // Called last so the base class continues only after ids, grid rows and alerts are in
            // place.
            callback();
        }

        /// <summary>
        /// The base class checks this permission for saving from this screen.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.InventoryBulkUpdate;
        }

        /// <summary>
        /// Save order: versioning flags are mapped first, then tracking is validated, then SLA
        /// periods and cleared lookups are written to Model, and only then does base.Save run.
        /// SetSLASettings and ClearRemovedSettings run only after validation passes, so the model
        /// is not changed when the save is refused.
        /// </summary>
        public override void Save()
        {

            // IsVersioningAnyProperty takes precedence. IsVersioningContentsChange alone sets
            // IsVersioningRequired to false. When both are null or false,
            // Model.IsVersioningRequired keeps whatever value it already had.
            if (IsVersioningAnyProperty == true)
            {
                // For example, with AnyProperty true and ContentsChange true, the result is true,
                // because this branch is tested first.
                Model.IsVersioningRequired = true;
            }
            else if (IsVersioningContentsChange == true)
            {
                Model.IsVersioningRequired = false;
            }

            // TrackingValidation calls the server only when IsTrackable has been set. Otherwise it
            // returns true without a request.
            if (TrackingValidation())
            {
                // SLA totals and clear-all nulls are written only when validation has passed.
                SetSLASettings();
                ClearRemovedSettings();
                base.Save();
            }
            else
            {
                // ShowFailedValidation may offer to save only the packs that passed. In that case
                // it calls base.Save itself through UpdatePackList.
                ShowFailedValidation();
            }
        }

        /// <summary>
        /// Every save goes through the versioning dialog first. The bulk request is sent only from
        /// its callback, and a cancel inside the dialog sends nothing.
        /// </summary>
        protected override void DispatchSaveRequest(Action<InventoryPackFullDTO> onSaved)
        {
            // The whole dispatch sits inside the dialog callback, so nothing is sent until the
            // user answers.
            RaiseVersioningRequest((newVersionRequired) =>
            {
                // Whether the user confirmed the dialog decides IsNewVersionRequired. This is
                // separate from the IsVersioningRequired flag set in Save.
                Model.IsNewVersionRequired = newVersionRequired;
                // The model itself is sent as EditedVersion, carrying only the fields set on
                // screen, together with the current pack ids.
                var inventoryBulkUpdateDTO = new InventoryBulkUpdateDTO
                {
                    EditedVersion = Model,
                    PackIds = _idList
                };

                // Asynchronous form: onSaved and the publish run only when the response arrives.
                DataService.DispatchRequest<InventoryBulkUpdateRequest, InventoryBulkUpdateResponse>(new InventoryBulkUpdateRequest
                {
                    Entity = inventoryBulkUpdateDTO
                },
                response =>
                {
                    // Only BulkComments is passed back to onSaved. The response's EditedVersion is
                    // cast to PackFullDTO to read them.
                    onSaved(new InventoryPackFullDTO { BulkComments = ((PackFullDTO)response.Entity.EditedVersion).BulkComments });

                    // An empty PackFullDTO is published as a signal that packs changed.
                    // Subscribers should not expect its contents to describe the update.
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(new PackFullDTO());
                });
            });
        }

        protected override void OnViewDeactivated()
        {
            // Removes the handler added in OnNavigateToViewForEditing before the base deactivation
            // runs.
            EventAggregator.GetEvent<CompositePresentationEvent<PackAlertDTO>>().Unsubscribe(UpdateAlerts);
            base.OnViewDeactivated();
        }

        protected override FluentValidation.Results.ValidationResult Validate()
        {
            // The null selector means no property filter, and the rule set named by
            // ValidationLevel.Error limits the run to those rules.
            return Validator.Validate(Model, (FluentValidation.Internal.IValidatorSelector)null, ValidationLevel.Error.ToString());
        }

        private void SetSLASettings()
        {
            // Returns quietly when there is no model. ClearRemovedSettings has the same guard.
            if (Model == null)
            {
                return;
            }
            // SLA values live only in view-model fields, so they reach the model here, just before
            // saving.
            Model.SLAPeriod = ConvertSLAPeriodToHours(_SLADays, _SLAHours);
            Model.SLAPriorityPeriod = ConvertSLAPeriodToHours(_SLAPriorityDays, _SLAPriorityHours);

        }

        /// <summary>
        /// Combines days and hours into a total in hours, and either part may be missing. For
        /// example, 2 days and 5 hours gives 53, 3 days alone gives 72, and neither part gives
        /// null, which leaves the period unset.
        /// </summary>
        int? ConvertSLAPeriodToHours(int? days, int? hours)
        {
            // Both parts present: days are turned into hours and then the hours are added.
            if (days.HasValue && hours.HasValue)
            {
                int? daysConverted = days * 24;
                int? returnTimeInHours = daysConverted + hours;
                return returnTimeInHours;
            }
            else if (days.HasValue)
            {
                // Days alone: for example, 3 gives 72.
                return days * 24;
            }
            else if (hours.HasValue)
            {
                // Hours alone pass through unchanged. For example, 5 gives 5.
                return hours;
            }
            return null;
        }

        /// <summary>
        /// The Is-Remove flags were set when the user picked a clear-all entry. The placeholder id
        /// is nulled here so it is not saved as a real lookup reference, while the flag itself
        /// still travels with the model.
        /// </summary>
        void ClearRemovedSettings()
        {
            if (Model == null)
            {
                return;
            }

            // Each flag is tested on its own, so several lookups can be cleared in one save.
            if (Model.IsRemoveSpeciality)
            {
                Model.SpecialityId = default(Guid?);
            }
            if (Model.IsRemoveCategory)
            {
                Model.PackCategoryId = default(Guid?);
            }
            if (Model.IsRemoveManufacturer)
            {
                Model.PackManufacturerId = default(Guid?);
            }
            if (Model.IsRemoveModel)
            {
                Model.PackModelId = default(Guid?);
            }
            if (Model.IsRemoveItemSize)
            {
                Model.InstrumentPackItemSizeId = default(Guid?);
            }
            // Supplier and theatre item group flags come from comparisons with the stored removed
            // ids, not from a lookup entry name.
            if (Model.IsRemoveSupplier)
            {
                Model.SupplierId = default(Guid?);
            }
            if (Model.IsRemoveTheatreItemGroup)
            {
                Model.TheatreItemGroupId = default(Guid?);
            }
        }

        /// <summary>
        /// The view binds its dialog trigger to this request. RaiseVersioningRequest raises it for
        /// both the direct and the background save.
        /// </summary>
        public Microsoft.Practices.Prism.Interactivity.InteractionRequest.IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }

        #endregion

        #region BackgroundProcess

        /// <summary>
        /// Records the pack count and the process type. The background service compares them
        /// against its trigger to decide whether the update runs in the background.
        /// </summary>
        protected override bool IsBackgroundProcess()
        {
            // Reads _idList when called, so ids already removed by UpdatePackList are not counted.
            this.QuantityToUpdate = this._idList.Count;
            this.BackgroundProcess = BackgroundProcessEnum.UpdatePacks;
            return this.BackgroundProcessService.IsBackgroundProcessOverTrigger(this.BackgroundProcess, this.QuantityToUpdate);
        }

        /// <summary>
        /// In the background path the versioning dialog runs after the user accepts the background
        /// confirmation. The process starts only from the versioning callback.
        /// </summary>
        protected override void ConfirmBackgroundProcess()
        {
            // The count is cast to int for the service's message.
            var message = this.BackgroundProcessService.GetConfimationMessage((int)this.QuantityToUpdate);
            this.RaiseConfirmInteractionRequest("Update changes", message,
                confirmed =>
                {
                    // Declining the background prompt starts nothing and shows no versioning
                    // dialog.
                    if (confirmed)
                    {
                        // Unlike DispatchSaveRequest, a refusal here still starts the background
                        // update, with IsNewVersionRequired set to false.
                        this.RaiseVersioningRequest((newVersionRequired) =>
                        {
                            Model.IsNewVersionRequired = newVersionRequired;

                            // The subscription is made before the process starts, so completion
                            // raised at once still reaches this view model.
                            this.SubscribeToBackgroundProcess();
                            this.BackgroundProcessService.StartBackgroundProcess(BackgroundProcessEnum.UpdatePacks, this.QuantityToUpdate);
                        });
                    }
                });
        }

        /// <summary>
        /// Uses the same model and _idList as the direct save, but sends a one-way request tied to
        /// the background process id.
        /// </summary>
        protected override void BackgroundProcessSaveUpdate(Guid backgroundProcessId)
        {
            // The base call runs first, then the request is sent.
            base.BackgroundProcessSaveUpdate(backgroundProcessId);

            // Built exactly like the direct save, so both paths send the same model and the same
            // id list.
            var inventoryBulkUpdateDTO = new InventoryBulkUpdateDTO
            {
                EditedVersion = this.Model,
                PackIds = _idList
            };

            // One-way, so no response is handled here. Completion arrives through
            // AfterBackgroundProcessingCompleted.
            this.DataService.DispatchRequestOneWay<InventoryBulkUpdateBackgroundRequest>(new InventoryBulkUpdateBackgroundRequest { RequestDTO = inventoryBulkUpdateDTO, ContextBackgroundProcessId = backgroundProcessId });
        }

        /// <summary>
        /// Mirrors the completion of the direct save: it passes back BulkComments and publishes an
        /// empty PackFullDTO.
        /// </summary>
        protected override void AfterBackgroundProcessingCompleted()
        {
            // Unlike the direct save, the BulkComments passed back are the ones on the local
            // model, not a copy from a server response.
            this.OnSaved(new InventoryPackFullDTO { BulkComments = ((PackFullDTO)this.Model).BulkComments });

            // The same empty-DTO signal as the direct save, so listeners react the same way on
            // both paths.
            this.EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(new PackFullDTO());
        }

        #endregion

    }
}

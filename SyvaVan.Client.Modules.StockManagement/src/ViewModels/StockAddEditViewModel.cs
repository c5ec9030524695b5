/*
 * Backs the add/edit screen for a stock record by wrapping the StockFullDTO held in the base
 * class's Model and exposing each field as a bindable property that writes to Model and raises
 * change notification. Navigation either builds a fresh default record or fetches an existing one
 * by id. InitLookups then fills the drop-down lists asynchronously and picks defaults for a new
 * record. Commands open popups for creating suppliers, manufacturers, product codes and
 * sub-components, and the results return through event-aggregator events. Saving copies the
 * sub-component list into Model, sends a SaveStockRequest and publishes saved-stock events; when
 * started from AddToContents, it also opens a pack item popup.
 */
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using SyvaVan.Client.Modules.StockManagement.Services;
using SyvaVan.Client.Infrastructure.Services;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under IStockAddEditViewModel. KeepAlive = false lets Prism drop the
    /// instance from its region on navigation away, so each visit starts with new state rather than
    /// reusing flags such as _isAddToContents.
    /// </summary>
    [Export(typeof(IStockAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockAddEditViewModel :
        AddEditRecordViewModel<StockFullDTO>, IStockAddEditViewModel
    {

        #region Fields

        /// <summary>
        /// Source of every lookup list loaded in InitLookups; single records and saves go through
        /// the base DataService instead.
        /// </summary>
        private readonly IStockManagementDataService _settingsManDataService;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Stored at construction; no member shown here reads it.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<LookupHeaderDTO> _itemTypeList;
        private ObservableCollection<LookupHeaderDTO> _categoryList;
        private ObservableCollection<LookupHeaderDTO> _productCodeList;
        private ObservableCollection<LookupHeaderDTO> _itemSizeList;
        private ObservableCollection<LookupHeaderDTO> _expenseCodeList;
        private ObservableCollection<LookupHeaderDTO> _depotList;
        private ObservableCollection<LookupHeaderDTO> _caseNameList;
        private ObservableCollection<ForeignKeyItem> _supplierList;
        private ObservableCollection<ForeignKeyItem> _alternateSupplierList;
        private ObservableCollection<LookupHeaderDTO> _manufacturerList;
        private ObservableCollection<StockSubComponentDTO> _subComponentList;
        /// <summary>
        /// True once the server has supplied a user code for the current item type. While true,
        /// CanAssignUserCode returns false. Changing ItemTypeId or typing into UserCode clears it
        /// and re-enables the command.
        /// </summary>
        private bool autoAssignedUserCode = false;
        private bool _isDefaultFocused;
        private bool _isDescriptionFocused;
        /// <summary>
        /// Mirrors whether the selected item type is the SubComponent lookup. While true, the user
        /// code is blanked on type change and on save.
        /// </summary>
        private bool _isSubComponent;
        private bool _isImplantStock;
        private StockSubComponentDTO _selectedSubComponent;
        /// <summary>
        /// System setting read once at construction; it chooses between the two limits returned by
        /// MaxDescriptionLength.
        /// </summary>
        private bool _isLongDescription;
        /// <summary>
        /// Resolved once from the CurrencyCulture system setting so the view can label prices
        /// without repeating the lookup.
        /// </summary>
        private string _currencySymbol;

        #endregion Fields

        #region Commands

        private DelegateCommand _assignUserCodeCommand;
        private DelegateCommand _addSymbolCommand;
        private DelegateCommand _addToContentsCommand;
        private DelegateCommand _createSupplierCommand;
        private DelegateCommand _createProductCodeCommand;
        private DelegateCommand _createManufacturerCommand;
        private DelegateCommand _suppressScanAutoEnter;
        private DelegateCommand _addSubComponentCommand;
        private DelegateCommand _removeSubComponentCommand;
        private DelegateCommand _editSubComponentCommand;

        #endregion Commands

        #region Interaction Requests

        /// <summary>
        /// Raised by AddSymbol; the view supplies the chosen symbol as the confirmation Content.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _addSymbolRequest;

        #endregion

        #region Constructor

        /// <summary>
        /// Dependencies are injected by MEF. Both custom validators go only into the StockValidator
        /// built at the end.
        /// </summary>
        [ImportingConstructor]
        public StockAddEditViewModel(
            IStockManagementDataService settingsManDataService,
            ISettingsService settingsService,
            IStockUserCodeValidator stockUserCodeValidator,
            ILookupsDataService dataService,
            IStockDescriptionLengthValidator stockDescriptionLengthValidator)
        {
            _settingsManDataService = settingsManDataService;
            _settingsService = settingsService;
            _dataService = dataService;

            // Commands given a CanExecute predicate need RaiseCanExecuteChanged whenever that
            // predicate's inputs change, which the UserCode, ItemTypeId and SelectedSubComponent
            // setters do.
            _assignUserCodeCommand = new DelegateCommand(AssignUserCode, CanAssignUserCode);
            _addSymbolCommand = new DelegateCommand(AddSymbol);
            _addToContentsCommand = new DelegateCommand(AddToContents);
            _createSupplierCommand = new DelegateCommand(CreateSupplier, CanCreateSupplier);
            _createProductCodeCommand = new DelegateCommand(CreateProductCode, CanCreateProductCode);
            _createManufacturerCommand = new DelegateCommand(CreateManufacturer, CanCreateManufacturer);
            // A command whose execute action is the empty DoNothing method, so invoking it has no
            // effect.
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);
            _addSubComponentCommand = new DelegateCommand(AddSubComponent, CanAddSubComponent);
            _removeSubComponentCommand = new DelegateCommand(RemoveSubComponent, CanRemoveSubComponent);
            _editSubComponentCommand = new DelegateCommand(EditSubComponent, CanEditSubComponent);

            _addSymbolRequest = new InteractionRequest<Confirmation>();
            // Assigned here because the property's setter is private; AddSymbol raises it after
            // changing Description.
            SetCursor = new InteractionRequest<Notification>();

            _isLongDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.AltLongDescription);

            // The setting must name a culture known to the runtime, because the
            // CultureInfo(string) constructor throws for an unrecognized name and construction
            // would then fail.
            var cultureInfo = new CultureInfo(settingsService.GetSystemSettingString(SystemSettingEnum.CurrencyCulture));
            _currencySymbol = cultureInfo.NumberFormat.CurrencySymbol;

            // Replaces the base Validator for this record type, so save-time validation checks
            // stock rules, including the user code and description length checks.
            Validator = new StockValidator(settingsService, stockUserCodeValidator, stockDescriptionLengthValidator);
        }

        #endregion Constructor

        #region Command Properties

        public ICommand AssignUserCodeCommand { get { return _assignUserCodeCommand; } }
        public ICommand AddSymbolCommand { get { return _addSymbolCommand; } }
        public ICommand AddToContentsCommand { get { return _addToContentsCommand; } }
        public ICommand CreateSupplierCommand { get { return _createSupplierCommand; } }
        public ICommand CreateProductCodeCommand { get { return _createProductCodeCommand; } }
        public ICommand CreateManufacturerCommand { get { return _createManufacturerCommand; } }
        public ICommand SuppressScanAutoEnter { get { return _suppressScanAutoEnter; } }
        public ICommand AddSubComponentCommand { get { return _addSubComponentCommand; } }
        public ICommand RemoveSubComponentCommand { get { return _removeSubComponentCommand; } }
        public ICommand EditSubComponentCommand { get { return _editSubComponentCommand; } }

        #endregion Command Properties

        #region Public Properties

        /// <summary>
        /// Read-only, so OnNavigatedToView raises its change notification itself after setting the
        /// backing flag.
        /// </summary>
        public bool IsReturnToContents { get { return _isReturnToContents; } }

        public bool LoanStock
        {
            // Returns false while no record is loaded, so bindings can read it before Model is
            // assigned.
            get { return Model != null && Model.LoanStock; }
        }

        public bool UseComplexityRating
        {
            // Read from the setting service on every get rather than cached, so it follows the
            // current setting value.
            get { return SettingService.GetBooleanSetting(SettingEnum.MultipleStockComplexity); }
        }

        public bool IsImplantStock
        {
            get { return _isImplantStock; }
            set
            {
                if (_isImplantStock != value)
                {
                    _isImplantStock = value;
                    RaisePropertyChanged(() => IsImplantStock);
                }
            }
        }

        public bool IsSubComponent
        {
            get { return _isSubComponent; }
            set
            {
                if (_isSubComponent != value)
                {
                    _isSubComponent = value;
                    RaisePropertyChanged(() => IsSubComponent);
                }
            }
        }

        /// <summary>
        /// Maps Model.ItemTypeId to the LookupNameEnum stored as that item type's Name. Entries
        /// with no Name are skipped. It returns NonInstrument when the list has not loaded or no
        /// entry matches, for example when the id belongs to no loaded type.
        /// </summary>
        private LookupNameEnum GetItemLookupEnum()
        {
            if (ItemTypeList == null)
            {
                return LookupNameEnum.NonInstrument;
            }

            var itemType = ItemTypeList.Where(x => x.Name.HasValue).Select(x => new
            {
                Name = x.Name.Value,
                Id = x.Id
            }).FirstOrDefault(x => x.Id == Model.ItemTypeId);

            if (itemType == null)
            {
                return LookupNameEnum.NonInstrument;
            }
            else
            {
                return itemType.Name;
            }
        }

        /// <summary>
        /// Compares Model.ItemTypeId with the id of the first item type whose Name is SubComponent.
        /// It returns false while ItemTypeList is null or has no such entry, so the answer depends
        /// on the item types having arrived.
        /// </summary>
        private bool IsCurrentItemSubComponent()
        {
            if (ItemTypeList == null)
            {
                return false;
            }

            var subComponentItemType = ItemTypeList.Where(x => x.Name.HasValue).Select(x => new
            {
                Name = x.Name.Value,
                Id = x.Id
            }).FirstOrDefault(x => x.Name == LookupNameEnum.SubComponent);

            if (subComponentItemType == null)
            {
                return false;
            }

            return Model.ItemTypeId == subComponentItemType.Id;
        }

        /// <summary>
        /// Reads Model.ItemTypeEnum, so it is only current after GetItemLookupEnum has written that
        /// field, as the ItemTypeId setter does.
        /// </summary>
        private bool IsCurrentItemImplant()
        {
            if (Model == null)
            {
                return false;
            }

            return Model.ItemTypeEnum == LookupNameEnum.Implant;
        }

        public bool IsDefaultFocused
        {
            get { return _isDefaultFocused; }
            set
            {
                if (_isDefaultFocused != value)
                {
                    _isDefaultFocused = value;
                    RaisePropertyChanged(() => IsDefaultFocused);
                }
            }
        }

        public bool IsDescriptionFocused
        {
            get { return _isDescriptionFocused; }
            set
            {
                if (_isDescriptionFocused != value)
                {
                    _isDescriptionFocused = value;
                    RaisePropertyChanged(() => IsDescriptionFocused);
                }
            }
        }

        /// <summary>
        /// Clears one flag before setting the other. Passing "Description" focuses the description
        /// box, and any other string returns focus to the default field.
        /// </summary>
        private void SetFocus(string field)
        {
            if (field == "Description")
            {
                IsDefaultFocused = false;
                IsDescriptionFocused = true;
            }
            else
            {
                IsDefaultFocused = true;
                IsDescriptionFocused = false;
            }
        }

        private void DoNothing() { }

        /// <summary>
        /// Set once in the constructor from the configured culture, so it has no setter and never
        /// raises change notification.
        /// </summary>
        public string CurrencySymbol
        {
            get { return _currencySymbol; }
        }

        #endregion Public Properties

        #region Data Properties

        /// <summary>
        /// Changing the type runs a chain of updates. It re-enables code assignment and recomputes
        /// ItemTypeEnum, then the sub-component and implant flags. ItemTypeEnum must be written
        /// before IsCurrentItemImplant runs, because that method reads it.
        /// </summary>
        public Guid ItemTypeId
        {
            get { return Model.ItemTypeId; }
            set
            {
                if (Model.ItemTypeId != value)
                {
                    Model.ItemTypeId = value;
                    RaisePropertyChanged(() => ItemTypeId);
                    // A code auto-assigned for the previous type no longer applies, so assignment
                    // is allowed again for the new type.
                    autoAssignedUserCode = false;
                    _assignUserCodeCommand.RaiseCanExecuteChanged();
                    Model.ItemTypeEnum = GetItemLookupEnum();
                    IsSubComponent = IsCurrentItemSubComponent();

                    if (IsSubComponent)
                    {
                        // A sub-component item carries no user code, so the field is emptied as
                        // soon as that type is picked.
                        UserCode = string.Empty;
                        RaisePropertyChanged(() => UserCode);
                    }

                    RaisePropertyChanged(() => IsSubComponent);
                    IsImplantStock = IsCurrentItemImplant();
                }
            }
        }

        /// <summary>
        /// Any manual edit counts as replacing the auto-assigned code, so the flag is cleared and
        /// the assign command becomes available again.
        /// </summary>
        public string UserCode
        {
            get { return Model.UserCode; }
            set
            {
                if (Model.UserCode != value)
                {
                    Model.UserCode = value;
                    autoAssignedUserCode = false;
                    RaisePropertyChanged(() => UserCode);
                    _assignUserCodeCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Description
        {
            get { return Model.Description; }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Returns 100 characters when the AltLongDescription setting is on and 60 otherwise.
        /// </summary>
        public int MaxDescriptionLength
        {
            get
            {
                if (_isLongDescription)
                {
                    return 100;
                }

                return 60;
            }
        }

        public Guid? SupplierId
        {
            get { return Model.SupplierId; }
            set
            {
                if (Model.SupplierId != value)
                {
                    Model.SupplierId = value;
                    RaisePropertyChanged(() => SupplierId);
                }
            }
        }

        public Guid? AlternateSupplierId
        {
            get { return Model.AlternateSupplierId; }
            set
            {
                if (Model.AlternateSupplierId != value)
                {
                    Model.AlternateSupplierId = value;
                    RaisePropertyChanged(() => AlternateSupplierId);
                }
            }
        }

        public Guid CategoryId
        {
            get { return Model.CategoryId; }
            set
            {
                if (Model.CategoryId != value)
                {
                    Model.CategoryId = value;
                    RaisePropertyChanged(() => CategoryId);
                }
            }
        }

        public Guid? ProductCodeId
        {
            get { return Model.ProductCodeId; }
            set
            {
                if (Model.ProductCodeId != value)
                {
                    Model.ProductCodeId = value;
                    RaisePropertyChanged(() => ProductCodeId);
                }
            }
        }

        private string _productCodeText;

        /// <summary>
        /// Text typed into the product code box, kept only in this view model. It flags
        /// Model.ProductCodeInvalid when non-blank text matches no Description in the product code
        /// list exactly. Example: with an entry "ABC", typing "AB" sets the flag, "ABC" clears it,
        /// and blank or whitespace also clears it.
        /// </summary>
        public string ProductCodeText
        {
            get { return _productCodeText; }
            set
            {
                if (_productCodeText != value)
                {
                    _productCodeText = value;

                    if (!String.IsNullOrWhiteSpace(value))
                    {
                        if (!_productCodeList.Select(x => x.Description).Any(x => x == value))
                        {
                            Model.ProductCodeInvalid = true;
                        }
                        else
                        {
                            Model.ProductCodeInvalid = false;
                        }
                    }
                    else
                    {
                        Model.ProductCodeInvalid = false;
                    }
                    RaisePropertyChanged(() => ProductCodeText);
                }
            }
        }

        public Guid ItemSizeId
        {
            get { return Model.ItemSizeId; }
            set
            {
                if (Model.ItemSizeId != value)
                {
                    Model.ItemSizeId = value;
                    RaisePropertyChanged(() => ItemSizeId);
                }
            }
        }

        public string ReferenceNo
        {
            get { return Model.ReferenceNo; }
            set
            {
                if (Model.ReferenceNo != value)
                {
                    Model.ReferenceNo = value;
                    RaisePropertyChanged(() => ReferenceNo);
                }
            }
        }

        public string SerialNumber
        {
            get { return Model.SerialNumber; }
            set
            {
                if (Model.SerialNumber != value)
                {
                    Model.SerialNumber = value;
                    RaisePropertyChanged(() => SerialNumber);
                }
            }
        }

        public Guid ExpenseCodeId
        {
            get { return Model.ExpenseCodeId; }
            set
            {
                if (Model.ExpenseCodeId != value)
                {
                    Model.ExpenseCodeId = value;
                    RaisePropertyChanged(() => ExpenseCodeId);
                }
            }
        }

        public Guid DepotId
        {
            get { return Model.DepotId; }
            set
            {
                if (Model.DepotId != value)
                {
                    Model.DepotId = value;
                    RaisePropertyChanged(() => DepotId);
                }
            }
        }

        public bool SoftPackItem
        {
            get { return Model.SoftPackItem; }
            set
            {
                if (Model.SoftPackItem != value)
                {
                    Model.SoftPackItem = value;
                    RaisePropertyChanged(() => SoftPackItem);
                }
            }
        }

        public bool? IsBatchNumberRequired
        {
            get { return Model.IsBatchNumberRequired; }
            set
            {
                if (Model.IsBatchNumberRequired != value)
                {
                    Model.IsBatchNumberRequired = value;
                    RaisePropertyChanged(() => IsBatchNumberRequired);
                }
            }
        }

        public Guid? ManufacturerId
        {
            get { return Model.ManufacturerId; }
            set
            {
                if (Model.ManufacturerId != value)
                {
                    Model.ManufacturerId = value;
                    RaisePropertyChanged(() => ManufacturerId);
                }
            }
        }

        /// <summary>
        /// Selection changes re-evaluate the remove and edit commands, because both are enabled
        /// only while a row is selected.
        /// </summary>
        public StockSubComponentDTO SelectedSubComponent
        {
            get { return _selectedSubComponent; }
            set
            {
                if (_selectedSubComponent != value)
                {
                    _selectedSubComponent = value;
                    _removeSubComponentCommand.RaiseCanExecuteChanged();
                    _editSubComponentCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(() => SelectedSubComponent);
                }
            }
        }

        public bool IsOldStock
        {
            get { return Model.IsOldStock; }
            set
            {
                if (Model.IsOldStock != value)
                {
                    Model.IsOldStock = value;
                    RaisePropertyChanged(() => IsOldStock);
                }
            }
        }

        public Guid CaseNameId
        {
            get { return Model.CaseNameId; }
            set
            {
                if (Model.CaseNameId != value)
                {
                    Model.CaseNameId = value;
                    RaisePropertyChanged(() => CaseNameId);
                }
            }
        }

        /// <summary>
        /// Changing the units per case recomputes Charge, so both properties are announced.
        /// </summary>
        public long UnitFactor
        {
            get { return Model.UnitFactor; }
            set
            {
                if (Model.UnitFactor != value)
                {
                    // Model stores the factor as an int, so the bound long is narrowed here.
                    Model.UnitFactor = (int)value;
                    Model.Charge = CalculateCharge();
                    RaisePropertyChanged(() => UnitFactor);
                    RaisePropertyChanged(() => Charge);
                }
            }
        }

        /// <summary>
        /// Changing the case price recomputes the per-unit Charge, just as UnitFactor does.
        /// </summary>
        public float CasePrice
        {
            get { return Model.CasePrice; }
            set
            {
                if (Model.CasePrice != value)
                {
                    Model.CasePrice = value;
                    Model.Charge = CalculateCharge();
                    RaisePropertyChanged(() => CasePrice);
                    RaisePropertyChanged(() => Charge);
                }
            }
        }

        /// <summary>
        /// Can be typed directly, but a later change to UnitFactor or CasePrice overwrites it when
        /// both are positive.
        /// </summary>
        public float Charge
        {
            get { return Model.Charge; }
            set
            {
                if (Model.Charge != value)
                {
                    Model.Charge = value;
                    RaisePropertyChanged(() => Charge);
                }
            }
        }

        /// <summary>
        /// Bound as SMV but stored on the model as StockSMV.
        /// </summary>
        public float SMV
        {
            get { return Model.StockSMV; }
            set
            {
                if (Model.StockSMV != value)
                {
                    Model.StockSMV = value;
                    RaisePropertyChanged(() => SMV);
                }
            }
        }

        /// <summary>
        /// Divides the case price by the units per case. Example: CasePrice 12.00 with UnitFactor 4
        /// gives 3.00. If either value is zero or negative, the existing Charge is returned
        /// unchanged, which avoids dividing by zero.
        /// </summary>
        private float CalculateCharge()
        {
            if (Model.UnitFactor > 0 && Model.CasePrice > 0)
            {
                return Model.CasePrice / Model.UnitFactor;
            }

            return Model.Charge;
        }

        public int ComplexityRating
        {
            get { return Model.ComplexityRating; }
            set
            {
                if (Model.ComplexityRating != value)
                {
                    Model.ComplexityRating = value;
                    RaisePropertyChanged(() => ComplexityRating);
                }
            }
        }

        #endregion Data Properties

        #region View Properties

        private bool _isExistingItem;

        /// <summary>
        /// Reset to false on every navigation and set true only after an existing record has loaded
        /// for editing.
        /// </summary>
        public bool IsExistingItem
        {
            get { return _isExistingItem; }
            set
            {
                if (_isExistingItem != value)
                {
                    _isExistingItem = value;
                    RaisePropertyChanged(() => IsExistingItem);
                }
            }
        }

        /// <summary>
        /// Each list setter raises change notification only when a different collection instance is
        /// assigned. Adding or removing items relies on the collection's own notifications.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> ItemTypeList
        {
            get { return _itemTypeList; }
            set
            {
                if (_itemTypeList != value)
                {
                    _itemTypeList = value;
                    RaisePropertyChanged(() => ItemTypeList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> SupplierList
        {
            get { return _supplierList; }
            set
            {
                if (_supplierList != value)
                {
                    _supplierList = value;
                    RaisePropertyChanged(() => SupplierList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> AlternateSupplierList
        {
            get { return _alternateSupplierList; }
            set
            {
                if (_alternateSupplierList != value)
                {
                    _alternateSupplierList = value;
                    RaisePropertyChanged(() => AlternateSupplierList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> CategoryList
        {
            get { return _categoryList; }
            set
            {
                if (_categoryList != value)
                {
                    _categoryList = value;
                    RaisePropertyChanged(() => CategoryList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ProductCodeList
        {
            get { return _productCodeList; }
            set
            {
                if (_productCodeList != value)
                {
                    _productCodeList = value;
                    RaisePropertyChanged(() => ProductCodeList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ItemSizeList
        {
            get { return _itemSizeList; }
            set
            {
                if (_itemSizeList != value)
                {
                    _itemSizeList = value;
                    RaisePropertyChanged(() => ItemSizeList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ExpenseCodeList
        {
            get { return _expenseCodeList; }
            set
            {
                if (_expenseCodeList != value)
                {
                    _expenseCodeList = value;
                    RaisePropertyChanged(() => ExpenseCodeList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> DepotList
        {
            get { return _depotList; }
            set
            {
                if (_depotList != value)
                {
                    _depotList = value;
                    RaisePropertyChanged(() => DepotList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> CaseNameList
        {
            get { return _caseNameList; }
            set
            {
                if (_caseNameList != value)
                {
                    _caseNameList = value;
                    RaisePropertyChanged(() => CaseNameList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ManufacturerList
        {
            get { return _manufacturerList; }
            set
            {
                if (_manufacturerList != value)
                {
                    _manufacturerList = value;
                    RaisePropertyChanged(() => ManufacturerList);
                }
            }
        }

        public ObservableCollection<StockSubComponentDTO> SubComponentList
        {
            get { return _subComponentList; }
            set
            {
                if (_subComponentList != value)
                {
                    _subComponentList = value;
                    RaisePropertyChanged(() => SubComponentList);
                }
            }
        }

        #endregion View Properties

        #region Command Implementation

        #region AssignUserCode

        /// <summary>
        /// Enabled only while no code has been auto-assigned for the current type, a type is chosen
        /// and the item types have loaded.
        /// </summary>
        private bool CanAssignUserCode()
        {
            if (!autoAssignedUserCode && ItemTypeId != null && ItemTypeId != Guid.Empty && ItemTypeList != null && ItemTypeList.Count() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves the selected item type and asks the server for the next free code of that type.
        /// Nothing happens if the id matches no loaded entry.
        /// </summary>
        private void AssignUserCode()
        {
            if (!CanAssignUserCode()) throw new InvalidOperationException();

            var stockTypePossibles = ItemTypeList.FirstOrDefault(x => x.Id == ItemTypeId);

            if (stockTypePossibles != null)
            {
                FindNextAvailableUserCode(stockTypePossibles);
            }
        }

        /// <summary>
        /// Sends the type's Name enum as the code type. A failed response only shows a notification
        /// and leaves the current code as it is.
        /// </summary>
        private void FindNextAvailableUserCode(LookupDTO stockType)
        {
            DataService.DispatchRequest<GetNextUserCodeRequest, ScanCodeResponse>(
                new GetNextUserCodeRequest { UserCodeType = stockType.Name.Value },
                response =>
                {
                    if (response.IsSuccess)
                    {
                        UserCodeUpdate(response.ScanCode);
                    }
                    else
                    {
                        RaiseNotificationRequest("Unable to auto allocate User Code", "The System is not able to auto allocate a User Code at this time");
                    }
                });
        }

        /// <summary>
        /// Writes Model.UserCode directly instead of through the UserCode setter, because that
        /// setter would clear autoAssignedUserCode. The flag is then set so the command disables
        /// until the type or code changes.
        /// </summary>
        private void UserCodeUpdate(string ScanCode)
        {
            Model.UserCode = ScanCode;
            RaisePropertyChanged(() => UserCode);
            autoAssignedUserCode = true;
            _assignUserCodeCommand.RaiseCanExecuteChanged();
        }

        #endregion AssignUserCode

        #region AddSymbol

        /// <summary>
        /// The popup returns the chosen symbol in Content, which is appended to the end of the
        /// description. Focus moves to the description first, and SetCursor is raised afterwards so
        /// the view can react to the new text.
        /// </summary>
        private void AddSymbol()
        {
            _addSymbolRequest.Raise(new Confirmation() { Title = "Add Symbol" }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    SetFocus("Description");
                    Model.Description += (string)confirmation.Content;
                    RaisePropertyChanged(() => Description);
                    SetCursor.Raise(new Notification());
                }
            });
        }

        #endregion AddSymbol

        #region AddToContents

        /// <summary>
        /// Set by AddToContents and checked in OnSaved to decide whether to open the pack item
        /// popup; StockAddedToPack clears it.
        /// </summary>
        private bool _isAddToContents;
        /// <summary>
        /// Set from the FromFunction navigation parameter. When true, the SubComponent item type is
        /// dropped from ItemTypeList.
        /// </summary>
        private bool _isRemoveSubComponent;
        private bool _isReturnToContents;

        /// <summary>
        /// Saves through the base Save with the flag raised, so the pack item step follows in
        /// OnSaved once the record has been stored.
        /// </summary>
        private void AddToContents()
        {
            _isAddToContents = true;
            Save(false);
        }

        #endregion AddToContents

        #region CreateSupplier

        private bool CanCreateSupplier()
        {
            return AuthorizationService.HasPermission(PermissionEnum.CreateStockSupplier);
        }

        /// <summary>
        /// Opens the supplier popup. The new supplier returns through the SupplierFullDTO event
        /// handled by SupplierCreated while this view is active.
        /// </summary>
        private void CreateSupplier()
        {
            if (!CanCreateSupplier()) throw new InvalidOperationException();

            NavigateToView("PopupRegion", "SupplierAddEditView", null, null);
        }

        /// <summary>
        /// Adds the new supplier to both lists. It fills the primary supplier if that is empty,
        /// otherwise the alternate if that is empty. When both are already set, the supplier is
        /// only added to the lists.
        /// </summary>
        private void SupplierCreated(SupplierFullDTO supplier)
        {
            SupplierList.Add(supplier.ToForeignKeyItem());
            AlternateSupplierList.Add(supplier.ToForeignKeyItem());

            if (SupplierId == null || SupplierId == Guid.Empty)
            {
                SupplierId = supplier.Id;
                return;
            }

            if (AlternateSupplierId == null || AlternateSupplierId == Guid.Empty)
            {
                AlternateSupplierId = supplier.Id;
            }
        }

        #endregion CreateSupplier

        #region CreateManufacturer

        private bool CanCreateManufacturer()
        {
            return AuthorizationService.HasPermission(PermissionEnum.CreateLookup);
        }

        /// <summary>
        /// Opens the shared lookup editor for the Manufacturer type. The query names the type and
        /// the calling screen, and the existing manufacturers are passed as ForeignKeyItems.
        /// </summary>
        private void CreateManufacturer()
        {
            if (!CanCreateManufacturer()) throw new InvalidOperationException();

            var query = new UriQuery();
            query.Add("LookupType", LookupTypeEnum.Manufacturer.ToString());
            query.Add("LookupName", "Manufacturer");
            query.Add("FromFunction", "StockAddEdit");

            var manufacturerList = new List<ForeignKeyItem>();

            foreach(var manufacturer in _manufacturerList)
            {
                var foreignKeyItem = manufacturer.ToForeignKeyItem();
                manufacturerList.Add(foreignKeyItem);
            }

            NavigateToView("PopupRegion", "ListDefinitionAddEditView", query, manufacturerList);
        }

        /// <summary>
        /// Product codes and manufacturers arrive on the same LookupFullDTO event, so each handler
        /// ignores the other lookup type. The new entry goes to the top of the list and is
        /// selected.
        /// </summary>
        private void ManufacturerCreated(LookupFullDTO manufacturer)
        {
            if (manufacturer.LookupType != LookupTypeEnum.Manufacturer) return;

            ManufacturerList.Insert(0, manufacturer.ToLookupHeader());
            ManufacturerId = manufacturer.Id;
        }

        #endregion CreateManufacturer

        #region CreateProductCode

        private bool CanCreateProductCode()
        {
            return AuthorizationService.HasPermission(PermissionEnum.CreateLookup);
        }

        /// <summary>
        /// Same flow as CreateManufacturer but for the ProductCode lookup type; ProductCodeCreated
        /// receives the result.
        /// </summary>
        private void CreateProductCode()
        {
            if (!CanCreateProductCode()) throw new InvalidOperationException();

            var query = new UriQuery();
            query.Add("LookupType", LookupTypeEnum.ProductCode.ToString());
            query.Add("LookupName", "Product Code");
            query.Add("FromFunction", "StockAddEdit");

            var productCodeList = new List<ForeignKeyItem>();

            foreach (var productCode in _productCodeList)
            {
                var foreignKeyItem = productCode.ToForeignKeyItem();
                productCodeList.Add(foreignKeyItem);
            }

            NavigateToView("PopupRegion", "ListDefinitionAddEditView", query, productCodeList);
        }

        /// <summary>
        /// Inserts the new code at the top and selects it, while ManufacturerCreated ignores the
        /// same event because of the type check.
        /// </summary>
        private void ProductCodeCreated(LookupFullDTO productCode)
        {
            if (productCode.LookupType != LookupTypeEnum.ProductCode) return;

            ProductCodeList.Insert(0, productCode.ToLookupHeader());
            ProductCodeId = productCode.Id;
        }

        #endregion CreateProductCode

        #region AddSubComponent

        private bool CanAddSubComponent()
        {
            return true;
        }

        /// <summary>
        /// Subscribes before opening the popup so the event it publishes is caught. The handler
        /// unsubscribes itself, so each subscription handles one event.
        /// </summary>
        private void AddSubComponent()
        {
            if (!CanAddSubComponent()) throw new InvalidOperationException();

            EventAggregator.GetEvent<SubComponentAddedEvent>().Subscribe(SubComponentAdded);

            NavigateToView("PopupRegion", "AddSubCompentView", null, null);
        }

        /// <summary>
        /// Unsubscribes first so only one event is handled per AddSubComponent call. A null payload
        /// adds nothing. Otherwise the chosen stock is turned into a link row whose ParentId is
        /// this record's id and whose SubComponentId is the chosen stock's id.
        /// </summary>
        private void SubComponentAdded(StockFullDTO newSubComponent)
        {
            EventAggregator.GetEvent<SubComponentAddedEvent>().Unsubscribe(SubComponentAdded);

            if (newSubComponent != null)
            {
                //Set values
                var subComponents = new StockSubComponentDTO
                {
                    ReferenceNo = newSubComponent.ReferenceNo,
                    Quantity = newSubComponent.Quantity,
                    UniqueCode = newSubComponent.UniqueCode,
                    Description = newSubComponent.Description,
                    ParentId = Model.Id,
                    SubComponentId = newSubComponent.Id,
                };

                SubComponentList.Add(subComponents);
                RaisePropertyChanged(() => SubComponentList);
            }
        }

        #endregion AddSubComponent

        #region RemoveSubComponent

        private bool CanRemoveSubComponent()
        {
            return SelectedSubComponent != null;
        }

        /// <summary>
        /// Removes the selected row after confirmation by looking up its index in SubComponentList.
        /// The change reaches the server only when the record is saved.
        /// </summary>
        private void RemoveSubComponent()
        {
            if (!CanRemoveSubComponent()) throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Remove Component", "Are you sure you want to remove this component?", confirmation =>
            {
                if (confirmation)
                {
                    var index = SubComponentList.IndexOf(SelectedSubComponent);
                    SubComponentList.RemoveAt(index);
                    RaisePropertyChanged(() => SubComponentList);
                }
            });
        }

        #endregion RemoveSubComponent

        #region EditSubComponent

        private bool CanEditSubComponent()
        {
            return SelectedSubComponent != null;
        }

        /// <summary>
        /// Loads the full stock record of the selected sub-component. Its Quantity is replaced with
        /// the quantity stored on this link, so the popup edits the link's quantity rather than the
        /// stock's own. The one-shot change subscription is added inside the callback, just before
        /// the popup opens.
        /// </summary>
        private void EditSubComponent()
        {
            if (!CanEditSubComponent()) throw new InvalidOperationException();

            DataService.DispatchRequest<GetStockRequest, StockResponse>(
                new GetStockRequest { EntityId = SelectedSubComponent.SubComponentId },
                response =>
                {
                    EventAggregator.GetEvent<SubComponentChangedEvent>().Subscribe(SubComponentQuantityChanged);
                    response.Entity.Quantity = SelectedSubComponent.Quantity;
                    NavigateToView("PopupRegion", "EditSubCompentView", null, response.Entity);
                });
        }

        /// <summary>
        /// Unsubscribes first so each edit handles one event. It finds the row by SubComponentId
        /// and updates its quantity. Removing and reinserting the row at the same index raises
        /// collection change events so bound views show the new quantity.
        /// </summary>
        private void SubComponentQuantityChanged(StockFullDTO changedSubComponent)
        {
            EventAggregator.GetEvent<SubComponentChangedEvent>().Unsubscribe(SubComponentQuantityChanged);

            if (changedSubComponent != null)
            {
                var subComponent = SubComponentList.FirstOrDefault(x => x.SubComponentId == changedSubComponent.Id);

                if (subComponent != null)
                {
                    subComponent.Quantity = changedSubComponent.Quantity;

                    int index = SubComponentList.IndexOf(subComponent);
                    SubComponentList[index] = subComponent;
                    SubComponentList.RemoveAt(index);
                    SubComponentList.Insert(index, subComponent);

                    RaisePropertyChanged(() => SubComponentList);
                }
            }
        }

        #endregion EditSubComponent

        #endregion Command Implementation


        #region Base Class Overrides

        /// <summary>
        /// Reads FromFunction from the navigation parameters. Only "InventoryDetail" turns on both
        /// the return-to-contents flag and removal of the SubComponent item type. The flags are set
        /// before the base call; InitLookups reads _isRemoveSubComponent when the item types
        /// arrive.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            var fromFunction = GetValueFromContext("FromFunction");

            IsExistingItem = false;
            if (fromFunction == "InventoryDetail")
            {
                _isRemoveSubComponent = true;
                _isReturnToContents = true;
            }
            else
            {
                _isRemoveSubComponent = false;
                _isReturnToContents = false;
            }
            RaisePropertyChanged(() => IsReturnToContents);

            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// After the base adding setup, clears both supplier ids, sets the title and resets the
        /// sub-component and implant flags so nothing carries over from the previous record.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            SupplierId = null;
            AlternateSupplierId = null;
            Title = "Add Stock/Instruments";
            IsSubComponent = false;
            IsImplantStock = false;
        }

        /// <summary>
        /// Model, SubComponentList and the derived flags are all replaced inside the response
        /// callback, and callback runs only after they are set. IsSubComponent is false here if
        /// ItemTypeList has not loaded yet.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Stock/Instruments";
            DataService.DispatchRequest<GetStockRequest, StockResponse>(
                new GetStockRequest { EntityId = id },
                response =>
                {
                    Model = response.Entity;
                    SubComponentList = new ObservableCollection<StockSubComponentDTO>(Model.SubComponents);
                    IsSubComponent = IsCurrentItemSubComponent();
                    IsImplantStock = IsCurrentItemImplant();
                    IsExistingItem = true;
                    callback();
                });
        }

        /// <summary>
        /// Builds a new active record with zero prices and a complexity rating of 1. The
        /// sub-component list is rebuilt from it, and every lookup is reloaded through InitLookups.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            var newStock = new StockFullDTO
            {
                IsActive = true,
                CasePrice = 0.00f,
                Charge = 0.00f,
                StockSMV = 0.00f,
                ComplexityRating = 1
            };

            Model = newStock;
            SubComponentList = new ObservableCollection<StockSubComponentDTO>(Model.SubComponents);
            InitLookups();
        }

        /// <summary>
        /// Each lookup loads asynchronously in its own callback. When editing, AddDtoIfNotInList
        /// makes sure the record's current value is still in the list, for example an inactive
        /// entry, so the selection shows. A new record takes the entry flagged IsDefault.
        /// </summary>
        private void InitLookups()
        {
            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetItemTypes, items =>
            {
                ItemTypeList = new ObservableCollection<LookupHeaderDTO>(items.OrderBy(x => x.Description));

                if (IsEditing)
                {
                    // Runs before the SubComponent type is removed, so the record's own type is
                    // restored to the list first if it is missing.
                    ItemTypeList.AddDtoIfNotInList(Model.ItemTypeId, () => RaisePropertyChanged(() => ItemTypeId));
                }

                if (_isRemoveSubComponent)
                {
                    var subComponentItemType = ItemTypeList.FirstOrDefault(x => x.Name.Value == LookupNameEnum.SubComponent);

                    if (subComponentItemType != null)
                    {
                        ItemTypeList.Remove(subComponentItemType);
                    }
                }

                // The default is searched in the unfiltered items, and assigning ItemTypeId
                // through the property runs the setter's chain of updates.
                var defaultItem = items.FirstOrDefault(pi => pi.IsDefault);
                if (!IsEditing && defaultItem != null)
                {
                    ItemTypeId = defaultItem.Id;
                }

            });

            // Every lookup block below follows the same pattern. Sort by Description, restore the
            // record's current value when editing, and for a new record select the entry flagged
            // IsDefault, if any.
            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetCategorys, list =>
            {
                CategoryList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));

                if (IsEditing)
                {
                    CategoryList.AddDtoIfNotInList(Model.CategoryId, () => RaisePropertyChanged(() => CategoryId));
                }

                var defaultItem = list.FirstOrDefault(pi => pi.IsDefault);
                if (!IsEditing && defaultItem != null)
                {
                    CategoryId = defaultItem.Id;
                }
            });

            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetProductCodes, list =>
            {
                ProductCodeList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));

                if (IsEditing)
                {
                    ProductCodeList.AddDtoIfNotInList(Model.ProductCodeId, () => RaisePropertyChanged(() => ProductCodeId));
                }           
                var defaultItem = list.FirstOrDefault(pi => pi.IsDefault);
                if (!IsEditing && defaultItem != null)
                {
                    ProductCodeId = defaultItem.Id;
                }
            });

            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetItemSizes, list =>
            {
                ItemSizeList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));

                if (IsEditing)
                {
                    ItemSizeList.AddDtoIfNotInList(Model.ItemSizeId, () => RaisePropertyChanged(() => ItemSizeId));
                }
                var defaultItem = list.FirstOrDefault(pi => pi.IsDefault);
                if (!IsEditing && defaultItem != null)
                {
                    ItemSizeId = defaultItem.Id;
                }
            });

            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetExpenseCodes, list =>
            {
                ExpenseCodeList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));

                if (IsEditing)
                {
                    ExpenseCodeList.AddDtoIfNotInList(Model.ExpenseCodeId, () => RaisePropertyChanged(() => ExpenseCodeId));
                }
                var defaultItem = list.FirstOrDefault(pi => pi.IsDefault);
                if (!IsEditing && defaultItem != null)
                {
                    ExpenseCodeId = defaultItem.Id;
                }
            });

            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetDepots, list =>
            {
                DepotList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));

                if (IsEditing)
                {
                    DepotList.AddDtoIfNotInList(Model.DepotId, () => RaisePropertyChanged(() => DepotId));
                }
                var defaultItem = list.FirstOrDefault(pi => pi.IsDefault);
                if (!IsEditing && defaultItem != null)
                {
                    DepotId = defaultItem.Id;
                }
            });

            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetCaseNames, list =>
            {
                CaseNameList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));

                if (IsEditing)
                {
                    CaseNameList.AddDtoIfNotInList(Model.CaseNameId, () => RaisePropertyChanged(() => CaseNameId));
                }
                var defaultItem = list.FirstOrDefault(pi => pi.IsDefault);
                if (!IsEditing && defaultItem != null)
                {
                    CaseNameId = defaultItem.Id;
                }
            });

            // Suppliers have no default. The two lists are built as separate collections from the
            // same data, so adding to one does not change the other.
            AddAsyncInitAction<IList<ForeignKeyItem>>(_settingsManDataService.GetSuppliers, list =>
            {
                SupplierList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
                AlternateSupplierList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));

                if (IsEditing)
                {
                    if (Model.SupplierId != null && Model.SupplierId != Guid.Empty)
                    {
                        // The third argument lets AddDtoIfNotInList fetch a supplier missing from
                        // the list by id and add it through addToList, so an existing selection
                        // still shows.
                        SupplierList.AddDtoIfNotInList(Model.SupplierId, () => RaisePropertyChanged(() => SupplierId), (supplierId, addToList) =>
                          {

                              DataService.DispatchRequest<GetSupplierRequest, SupplierResponse>(
                                  new GetSupplierRequest { EntityId = supplierId },
                                  response => addToList(response.Entity.ToForeignKeyItem())
                                  );
                          });
                    }

                    if (Model.AlternateSupplierId != null && Model.AlternateSupplierId != Guid.Empty)
                    {
                        AlternateSupplierList.AddDtoIfNotInList(Model.AlternateSupplierId, () => RaisePropertyChanged(() => AlternateSupplierId), (alternateSupplierId, addToList) =>
                        {
                            DataService.DispatchRequest<GetSupplierRequest, SupplierResponse>(
                            new GetSupplierRequest { EntityId = alternateSupplierId },
                            response => addToList(response.Entity.ToForeignKeyItem())
                            );
                        });
                    }
                }
            });

            // Unlike the other lookups, the default manufacturer is searched only when adding,
            // inside an else branch.
            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetManufacturers, list =>
            {
                ManufacturerList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));

                if (IsEditing)
                {
                    ManufacturerList.AddDtoIfNotInList(Model.ManufacturerId, () => RaisePropertyChanged(() => ManufacturerId));
                }
                else
                {
                    var defaultItem = list.FirstOrDefault(lu => lu.IsDefault);

                    if (defaultItem != null)
                    {
                        ManufacturerId = defaultItem.Id;
                    }
                }
            });
        }

        /// <summary>
        /// Adding needs AddStock and editing needs EditStock; IsEditing decides which applies.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            if (!IsEditing)
            {
                return PermissionEnum.AddStock;
            }
            else
            {
                return PermissionEnum.EditStock;
            }
        }

        /// <summary>
        /// Copies the edited sub-component rows into Model before sending, so adds and removals in
        /// the grid are saved. A sub-component item is saved with an empty user code. The server's
        /// returned entity, not the local Model, is passed to onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<StockFullDTO> onSaved)
        {
            Model.SubComponents = SubComponentList.ToList();

            if (IsSubComponent)
            {
                Model.UserCode = string.Empty;
            }

            DataService.DispatchRequest<SaveStockRequest, StockResponse>(
                new SaveStockRequest { 
                    Entity = Model,
                    CurrentSiteId = AuthorizationService.DefaultSiteLocationId
                },
                response =>
                {
                    onSaved(response.Entity);
                });
        }

        protected override void OnSaved(StockFullDTO entity)
        {
            base.OnSaved(entity);

            // The screens that list stock wait for it in their own forms: the item contents on
            // StockSavedEvent, the stock grid on the saved stock's header.
            EventAggregator.GetEvent<StockSavedEvent>().Publish(Model);
            EventAggregator.GetEvent<CompositePresentationEvent<StockHeaderDTO>>().Publish(new StockHeaderDTO { Id = Model.Id });

            if (_isAddToContents)
            {
                // Built from the saved entity, so server-assigned values such as UniqueCode are
                // included. The line starts with a quantity of one as an item line with no GIAI.
                var lineItem = new PackItemDTO
                {
                    StockId = entity.Id,
                    StockCharge = entity.Charge,
                    StockDescription = entity.Description,
                    StockCode = entity.UniqueCode,
                    StockSMV = entity.StockSMV,
                    StockUserCode = entity.UserCode,
                    StockItemTypeDescription = entity.ItemType,
                    StockSerialNumber = entity.SerialNumber,
                    Quantity = 1,
                    GIAI = string.Empty,
                    LineType = PackItemLineTypeEnum.Item,
                    IsBatchNumberRequired = entity.IsBatchNumberRequired
                };

                // Subscribes before opening the popup so its result is caught; StockAddedToPack
                // then removes this subscription.
                EventAggregator.GetEvent<PackItemChangedEvent>().Subscribe(StockAddedToPack);

                NavigateToView("PopupRegion", "AddEditPackItemView", null, lineItem);
            }
        }

        /// <summary>
        /// Unsubscribes and clears the add-to-contents flag. When a pack item came back, it starts
        /// a new blank record with error reporting disabled, so the empty form does not show
        /// validation errors at once.
        /// </summary>
        private void StockAddedToPack(PackItemDTO item)
        {
            EventAggregator.GetEvent<PackItemChangedEvent>().Unsubscribe(StockAddedToPack);
            _isAddToContents = false;

            if (item != null)
            {
                IsErrorReportingDisabled = true;
                CreateDefaultModel();
            }
        }

        #endregion Base Class Overrides

        /// <summary>
        /// These subscriptions exist only while the view is active, so records created while it is
        /// inactive are not added to its lists.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<CompositePresentationEvent<SupplierFullDTO>>().Subscribe(SupplierCreated);
            EventAggregator.GetEvent<CompositePresentationEvent<LookupFullDTO>>().Subscribe(ProductCodeCreated);
            EventAggregator.GetEvent<CompositePresentationEvent<LookupFullDTO>>().Subscribe(ManufacturerCreated);
        }

        /// <summary>
        /// Removes exactly the three handlers added in OnViewActivated before the base deactivation
        /// runs.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<SupplierFullDTO>>().Unsubscribe(SupplierCreated);
            EventAggregator.GetEvent<CompositePresentationEvent<LookupFullDTO>>().Unsubscribe(ProductCodeCreated);
            EventAggregator.GetEvent<CompositePresentationEvent<LookupFullDTO>>().Unsubscribe(ManufacturerCreated);
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Exposed as the plain interface so the view can attach a trigger that supplies the
        /// symbol.
        /// </summary>
        public IInteractionRequest AddSymbolRequest
        {
            get { return _addSymbolRequest; }
        }

        /// <summary>
        /// A notification with no content. It is raised only after a symbol has been appended to
        /// the description.
        /// </summary>
        public InteractionRequest<Notification> SetCursor
        {
            get;
            private set;
        }
    }
}

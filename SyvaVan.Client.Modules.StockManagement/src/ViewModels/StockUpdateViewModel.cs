/*
 * Lets the user apply one set of field changes to many stock records at once. Navigation fills the
 * lookup lists from the stock management data service, and navigation for editing stores the
 * chosen record ids in the model. Each bound property reads and writes one field of
 * Model.StockChanges, raises its own change notification and asks the view to re-read
 * IsUpdateEnabled, which is true once any tracked change field holds a value. DispatchSaveRequest
 * sends the bulk update directly, while IsBackgroundProcess, ConfirmBackgroundProcess and
 * BackgroundProcessSaveUpdate route a large update through the background process service; both
 * routes hand back an empty change set so the form resets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using FluentValidation.Results;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.StockManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;


namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// MEF exports this under the interface, and KeepAlive = false tells Prism to drop the instance
    /// from the region when the user navigates away, so each visit starts with a fresh model.
    /// </summary>
    [Export(typeof(IStockUpdateViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class StockUpdateViewModel : EditRecordListViewModel<StockBulkUpdateDTO>, IStockUpdateViewModel
    {
        /// <summary>
        /// Source of every lookup list requested in OnNavigatedToView; set once in the constructor.
        /// </summary>
        private IStockManagementDataService _lookupsDataService;
        /// <summary>
        /// Backs ClearSelectionCommand; the string parameter names the field to clear.
        /// </summary>
        readonly DelegateCommand<string> _clearcommand;
        /// <summary>
        /// Text form of the soft-pack flag as bound by the view; SetBatchNumberRequired turns it
        /// into true, false or null on the changes object.
        /// </summary>
        private string _isBatchNumberRequired;

        #region Import
        /// <summary>
        /// A property import, so MEF fills it only after the constructor has run; it is read only
        /// by the background process methods.
        /// </summary>
        [Import] protected IBackgroundProcessService BackgroundProcessService { get; set; }
        readonly ILookupsDataService _dataService;

        #endregion Import

        #region Variable
        /// <summary>
        /// Lookup backing fields stay null until their load callback runs and replaces them with a
        /// new collection.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> _caseNameList;
        private ObservableCollection<LookupHeaderDTO> _expenseCodeList;
        private ObservableCollection<LookupHeaderDTO> _categoryList;
        private ObservableCollection<LookupHeaderDTO> _depotList;
        private ObservableCollection<LookupHeaderDTO> _productCodeList;
        private ObservableCollection<LookupHeaderDTO> _itemSizeList;
        private ObservableCollection<LookupHeaderDTO> _itemTypeList;
        private ObservableCollection<ForeignKeyItem> _supplierList;
        private ObservableCollection<LookupHeaderDTO> _manufacturerList;
        /// <summary>
        /// The typed product code text lives only here and not on StockChanges, so the reflection
        /// check in CanOverrideSaveCommand never sees it.
        /// </summary>
        private string _productCodeText;
        #endregion Variable

        #region Constructors
        /// <summary>
        /// MEF supplies all four services through this constructor.
        /// </summary>
        [ImportingConstructor]
        public StockUpdateViewModel(IStockManagementDataService lookupsDataService, ISettingsService settingsService, IStockUserCodeValidator validator, ILookupsDataService dataService)
        {
            _lookupsDataService = lookupsDataService;
            _dataService = dataService;
            _clearcommand = new DelegateCommand<string>(ClearSelection);
            // The validator combines the settings service with the user code validator; Validate
            // runs it with the Save rule set.
            Validator = new StockBulkUpdateValidator(settingsService, validator);
        }

        #endregion Constructors
        #region Properties		

        /// <summary>
        /// Computed on every read with no backing field, so setters must raise a change for it
        /// through CheckIsDirty or the view keeps a stale value.
        /// </summary>
        public bool IsUpdateEnabled => CanOverrideSaveCommand();
        private void ExecuteOverrideSaveCommand()
        {
            SaveCommand.Execute();
        }
        /// <summary>
        /// Returns true when at least one property of StockChanges, other than the four skipped by
        /// name, holds a value. The loop does not stop early, but the result is the same as if it
        /// did.
        /// </summary>
        private bool CanOverrideSaveCommand()
        {
            var kosongkah = false;
            foreach (var property in Model.StockChanges.GetType().GetProperties())
            {

                // Reflection goes over the fields held under StockChanges, one by one. Adding a
                // property to the changes object can change whether Update is enabled.
                if (property.Name != "LastUpdateDate" && property.Name != "Version" && property.Name != "IsActive" && property.Name != "Id")
                {
                    // Strings count only when non-empty. IsNullOrEmpty rather than
                    // IsNullOrWhiteSpace is used, so a value of a single space still enables
                    // Update.
                    if (property.PropertyType == typeof(string))
                    {
                        var value = property.GetValue(Model.StockChanges, null);

                        if (value != null && !string.IsNullOrEmpty(value.ToString()))
                        {
                            kosongkah = true;
                        }
                    }
                    else
                    {
                        // Any other type counts as soon as it is non-null, so a nullable field set
                        // to false or 0 enables Update just as a real value would.
                        if (property.GetValue(Model.StockChanges, null) != null)
                        {
                            kosongkah = true;
                        }
                    }


                }
            }
            return kosongkah;

        }

        /// <summary>
        /// Exposed as ICommand so the view binds it and passes the field name as the command
        /// parameter.
        /// </summary>
        public ICommand ClearSelectionCommand => _clearcommand;
        /// <summary>
        /// A string matching no case does nothing. Each case clears through the public property, so
        /// the same notifications and CheckIsDirty call run as for a user edit.
        /// </summary>
        void ClearSelection(string obj)
        {
            switch (obj)
            {
                case "ItemSize":
                    ItemSizeId = null;
                    break;
                case "ItemType":
                    ItemTypeId = null;
                    break;
                case "Category":
                    CategoryId = null;
                    break;
                case "ProductCode":
                    ProductCodeId = null;
                    // Going through the ProductCodeText setter with null also sets
                    // Model.ProductCodeInvalid back to false, unless the text was already null.
                    ProductCodeText = null;
                    break;
                case "Supplier":
                    SupplierId = null;
                    break;
                case "AlternativeSupplier":
                    AlternativeSupplierId = null;
                    break;
                case "Depot":
                    DepotId = null;
                    break;
                case "UnitFactor":
                    // Clearing UnitFactor makes CalculateCharge return null, so Charge is cleared
                    // as well. Clearing CasePrice below has the same effect.
                    UnitFactor = null;
                    break;
                case "Charge":
                    Charge = null;
                    break;
                case "CaseName":
                    CaseNameId = null;
                    break;
                case "CasePrice":
                    CasePrice = null;
                    break;
                case "StockSMV":
                    StockSMV = null;
                    break;
                case "ExpenseCode":
                    ExpenseCodeId = null;
                    break;
                case "Manufacturer":
                    ManufacturerId = null;
                    break;
                case "ComplexityRating":
                    ComplexityRating = null;
                    break;
                case "OldStock":
                    IsOldStock = null;
                    break;

            }
        }
        /// <summary>
        /// Any string other than "True" or "False", including null or empty, leaves IsSoftPackItem
        /// null, meaning that field is not changed.
        /// </summary>
        void SetBatchNumberRequired(string value)
        {
            switch (value)
            {
                case "True":
                    Model.StockChanges.IsSoftPackItem = true;
                    break;
                case "False":
                    Model.StockChanges.IsSoftPackItem = false;
                    break;
                default:
                    Model.StockChanges.IsSoftPackItem = null;
                    break;
            }
            // The IsBatchNumberRequired setter raises nothing itself, so the notification for it
            // is sent here.
            RaisePropertyChanged(() => IsBatchNumberRequired);
            CheckIsDirty();
        }
        /// <summary>
        /// Only re-raises IsUpdateEnabled; the binding then reads it again, which reruns the
        /// reflection check.
        /// </summary>
        void CheckIsDirty()
        {
            RaisePropertyChanged(() => IsUpdateEnabled);
        }

        /// <summary>
        /// Every change-field property below follows one pattern. It compares first, so assigning
        /// the current value raises no notifications, then stores into StockChanges, notifies, and
        /// rechecks Update.
        /// </summary>
        public Guid? ItemTypeId
        {
            get => Model.StockChanges.ItemTypeId; set
            {
                if (Model.StockChanges.ItemTypeId != value)
                {
                    Model.StockChanges.ItemTypeId = value;
                    RaisePropertyChanged(() => ItemTypeId);
                    CheckIsDirty();
                }
            }
        }
        public Guid? CategoryId
        {
            get => Model.StockChanges.CategoryId; set
            {
                if (Model.StockChanges.CategoryId != value)
                {
                    Model.StockChanges.CategoryId = value;
                    RaisePropertyChanged(() => CategoryId);
                    CheckIsDirty();
                }
            }
        }
        /// <summary>
        /// Unlike the other change fields, this one keeps its own string. It stays in step with
        /// IsSoftPackItem only when it is assigned through this setter.
        /// </summary>
        public string IsBatchNumberRequired
        {
            get => _isBatchNumberRequired; set
            {
                if (_isBatchNumberRequired != value)
                {
                    _isBatchNumberRequired = value;
                    SetBatchNumberRequired(value);
                }
            }
        }
        public string ReferenceNo
        {
            get => Model.StockChanges.ReferenceNo; set
            {
                if (Model.StockChanges.ReferenceNo != value)
                {
                    Model.StockChanges.ReferenceNo = value;
                    RaisePropertyChanged(() => ReferenceNo);
                    CheckIsDirty();
                }
            }
        }
        public string Description
        {
            get => Model.StockChanges.Description; set
            {
                if (Model.StockChanges.Description != value)
                {
                    Model.StockChanges.Description = value;
                    RaisePropertyChanged(() => Description);
                    CheckIsDirty();
                }
            }
        }
        public Guid? ItemSizeId
        {
            get => Model.StockChanges.ItemSizeId; set
            {
                if (Model.StockChanges.ItemSizeId != value)
                {
                    Model.StockChanges.ItemSizeId = value;
                    RaisePropertyChanged(() => ItemSizeId);
                    CheckIsDirty();
                }
            }
        }
        public string SerialNumber
        {
            get => Model.StockChanges.SerialNumber; set
            {
                if (Model.StockChanges.SerialNumber != value)
                {
                    Model.StockChanges.SerialNumber = value;
                    RaisePropertyChanged(() => SerialNumber);
                    CheckIsDirty();
                }
            }
        }
        public Guid? ExpenseCodeId
        {
            get => Model.StockChanges.ExpenseCodeId; set
            {
                if (Model.StockChanges.ExpenseCodeId != value)
                {
                    Model.StockChanges.ExpenseCodeId = value;
                    RaisePropertyChanged(() => ExpenseCodeId);
                    CheckIsDirty();
                }
            }
        }
        public Guid? ProductCodeId
        {
            get => Model.StockChanges.ProductCodeId; set
            {
                if (Model.StockChanges.ProductCodeId != value)
                {
                    Model.StockChanges.ProductCodeId = value;
                    RaisePropertyChanged(() => ProductCodeId);
                    CheckIsDirty();
                }
            }
        }
        /// <summary>
        /// Marks the model invalid when non-blank text matches no Description in the product code
        /// list. It does not set ProductCodeId and does not call CheckIsDirty.
        /// </summary>
        public string ProductCodeText
        {
            get => _productCodeText;
            set
            {
                if (_productCodeText != value)
                {
                    _productCodeText = value;
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        // Matching uses plain string equality, so it is case-sensitive. With
                        // descriptions "A1" and "B2", typing "A1" gives false, while "a1" gives
                        // true.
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
                        // Empty or whitespace text always counts as valid, so clearing the box
                        // removes the error.
                        Model.ProductCodeInvalid = false;
                    }
                    RaisePropertyChanged(() => ProductCodeText);
                }
            }
        }
        public Guid? CaseNameId
        {
            get => Model.StockChanges.CaseNameId; set
            {
                if (Model.StockChanges.CaseNameId != value)
                {
                    Model.StockChanges.CaseNameId = value;
                    RaisePropertyChanged(() => CaseNameId);
                    CheckIsDirty();
                }
            }
        }
        public Guid? SupplierId
        {
            get => Model.StockChanges.SupplierId; set
            {
                if (Model.StockChanges.SupplierId != value)
                {
                    Model.StockChanges.SupplierId = value;
                    RaisePropertyChanged(() => SupplierId);
                    CheckIsDirty();
                }
            }
        }
        /// <summary>
        /// Bound as AlternativeSupplierId but stored in the DTO's AlternateSupplierId.
        /// ClearSelection clears it under the key "AlternativeSupplier".
        /// </summary>
        public Guid? AlternativeSupplierId
        {
            get => Model.StockChanges.AlternateSupplierId; set
            {
                if (Model.StockChanges.AlternateSupplierId != value)
                {
                    Model.StockChanges.AlternateSupplierId = value;
                    RaisePropertyChanged(() => AlternativeSupplierId);
                    CheckIsDirty();
                }
            }
        }
        public Guid? DepotId
        {
            get => Model.StockChanges.DepotId; set
            {
                if (Model.StockChanges.DepotId != value)
                {
                    Model.StockChanges.DepotId = value;
                    RaisePropertyChanged(() => DepotId);
                    CheckIsDirty();
                }
            }
        }
        /// <summary>
        /// Changing the factor also recalculates Charge. The result is written straight to the
        /// model, so the Charge setter's equality check is bypassed and Charge is raised here
        /// instead.
        /// </summary>
        public int? UnitFactor
        {
            get => Model.StockChanges.UnitFactor; set
            {
                if (Model.StockChanges.UnitFactor != value)
                {
                    Model.StockChanges.UnitFactor = value;
                    RaisePropertyChanged(() => UnitFactor);
                    // The new UnitFactor must already be stored at this point, because
                    // CalculateCharge reads it back from the model.
                    Model.StockChanges.Charge = CalculateCharge();
                    RaisePropertyChanged(() => Charge);
                    CheckIsDirty();
                }
            }
        }
        public float? CasePrice
        {
            get => Model.StockChanges.CasePrice; set
            {
                if (Model.StockChanges.CasePrice != value)
                {
                    Model.StockChanges.CasePrice = value;
                    RaisePropertyChanged(() => CasePrice);

                    // The new CasePrice is stored before this call for the same reason.
                    Model.StockChanges.Charge = CalculateCharge();
                    RaisePropertyChanged(() => Charge);
                    CheckIsDirty();
                }
            }
        }
        /// <summary>
        /// Charge can be typed directly, but a later change to UnitFactor or CasePrice overwrites
        /// it when both are positive.
        /// </summary>
        public float? Charge
        {
            get => Model.StockChanges.Charge; set
            {
                if (Model.StockChanges.Charge != value)
                {
                    Model.StockChanges.Charge = value;
                    RaisePropertyChanged(() => Charge);
                    CheckIsDirty();
                }
            }
        }
        public float? StockSMV
        {
            get => Model.StockChanges.StockSMV; set
            {
                if (Model.StockChanges.StockSMV != value)
                {
                    Model.StockChanges.StockSMV = value;
                    RaisePropertyChanged(() => StockSMV);
                    CheckIsDirty();
                }
            }
        }
        public Guid? ManufacturerId
        {
            get => Model.StockChanges.ManufacturerId; set
            {
                if (Model.StockChanges.ManufacturerId != value)
                {
                    Model.StockChanges.ManufacturerId = value;
                    RaisePropertyChanged(() => ManufacturerId);
                    CheckIsDirty();
                }
            }
        }
        public int? ComplexityRating
        {
            get => Model.StockChanges.ComplexityRating; set
            {
                if (Model.StockChanges.ComplexityRating != value)
                {
                    Model.StockChanges.ComplexityRating = value;
                    RaisePropertyChanged(() => ComplexityRating);
                    CheckIsDirty();
                }
            }
        }
        /// <summary>
        /// Read from the settings service on each access; it is not cached and raises no change
        /// notification.
        /// </summary>
        public bool UseComplexityRating => SettingService.GetBooleanSetting(SettingEnum.UseComplexityRating);
        public bool? IsOldStock
        {
            get => Model.StockChanges.IsOldStock; set
            {
                if (Model.StockChanges.IsOldStock != value)
                {
                    Model.StockChanges.IsOldStock = value;
                    RaisePropertyChanged(() => IsOldStock);
                    CheckIsDirty();
                }
            }
        }
        /// <summary>
        /// The list setters compare by reference. The load callbacks always pass a new collection,
        /// so every load raises a notification.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> CaseNameList
        {
            get => _caseNameList;
            set
            {
                if (_caseNameList != value)
                {
                    _caseNameList = value;
                    RaisePropertyChanged(() => CaseNameList);
                }
            }
        }
        public ObservableCollection<LookupHeaderDTO> ExpenseCodeList
        {
            get => _expenseCodeList;
            set
            {
                if (_expenseCodeList != value)
                {
                    _expenseCodeList = value;
                    RaisePropertyChanged(() => ExpenseCodeList);
                }
            }
        }
        public ObservableCollection<LookupHeaderDTO> CategoryList
        {
            get => _categoryList;
            set
            {
                if (_categoryList != value)
                {
                    _categoryList = value;
                    RaisePropertyChanged(() => CategoryList);
                }
            }
        }
        public ObservableCollection<LookupHeaderDTO> DepotList
        {
            get => _depotList;
            set
            {
                if (_depotList != value)
                {
                    _depotList = value;
                    RaisePropertyChanged(() => DepotList);
                }
            }
        }
        public ObservableCollection<LookupHeaderDTO> ProductCodeList
        {
            get => _productCodeList;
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
            get => _itemSizeList;
            set
            {
                if (_itemSizeList != value)
                {
                    _itemSizeList = value;
                    RaisePropertyChanged(() => ItemSizeList);
                }
            }
        }
        public ObservableCollection<LookupHeaderDTO> ItemTypeList
        {
            get => _itemTypeList;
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
            get => _supplierList;
            set
            {
                if (_supplierList != value)
                {
                    _supplierList = value;
                    RaisePropertyChanged(() => SupplierList);
                }
            }
        }
        public ObservableCollection<LookupHeaderDTO> ManufacturerList
        {
            get => _manufacturerList;
            set
            {
                if (_manufacturerList != value)
                {
                    _manufacturerList = value;
                    RaisePropertyChanged(() => ManufacturerList);
                }
            }
        }

        /// <summary>
        /// Derives the per-unit charge from the case price and unit factor. For example, CasePrice
        /// 12 with UnitFactor 4 gives 3. If either is null the result is null, which clears Charge.
        /// </summary>
        private float? CalculateCharge()
        {
            if (Model.StockChanges.UnitFactor == null || Model.StockChanges.CasePrice == null)
            {
                return null;
            }
            else if (Model.StockChanges.UnitFactor > 0 && Model.StockChanges.CasePrice > 0)
            {
                return Model.StockChanges.CasePrice / (float?)Model.StockChanges.UnitFactor;
            }
            else
            {
                // If both values are present but either is zero or negative, the current Charge is
                // returned unchanged. So UnitFactor 0 never causes a division.
                return Model.StockChanges.Charge;
            }
        }
        #endregion Properties

        #region Methods		
        /// <summary>
        /// StockChanges must never be null, because every bound property and CanOverrideSaveCommand
        /// dereference it without a check.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new StockBulkUpdateDTO
            {
                StockChanges = new StockUpdateChangesDTO()
            };
        }

        /// <summary>
        /// Only the rules in the Save rule set are applied here.
        /// </summary>
        protected override ValidationResult Validate()
        {
            return Validator.Validate(Model, ruleSet: ValidationLevel.Save.ToString());
        }

        /// <summary>
        /// Sends the whole model, with its id list and changes, together with the user's default
        /// site location. The response content is ignored, and onSaved receives a new DTO with
        /// empty changes and no id list, so the form resets.
        /// </summary>
        protected override void DispatchSaveRequest(Action<StockBulkUpdateDTO> onSaved)
        {
            DataService.DispatchRequest(new StockBulkUpdateRequest
            {
                Entity = Model,
                CurrentSiteId = AuthorizationService.DefaultSiteLocationId
            },
                (Action<StockBulkUpdateResponse>)(response =>
                {
                    onSaved(new StockBulkUpdateDTO()
                    {
                        StockChanges = new StockUpdateChangesDTO()
                    });
                }));
        }

        /// <summary>
        /// Saving requires the WriteStock permission.
        /// </summary>
        protected override PermissionEnum GetSavePermission() => PermissionEnum.WriteStock;

        #endregion Methods
        /// <summary>
        /// Starts nine independent lookup requests, then hands over to the base navigation. Each
        /// callback fills only its own list, so they do not depend on each other.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _lookupsDataService.GetCaseNames(OnCaseNameListLoaded);
            _lookupsDataService.GetExpenseCodes(OnExpenseCodeListLoaded);
            _lookupsDataService.GetCategorys(OnCategoryListLoaded);
            _lookupsDataService.GetDepots(OnDepotListLoaded);
            _lookupsDataService.GetProductCodes(OnProductCodeListLoaded);
            _lookupsDataService.GetItemSizes(OnItemSizeListLoaded);
            _lookupsDataService.GetItemTypes(OnItemTypeListLoaded);
            _lookupsDataService.GetSuppliers(OnSupplierListLoaded);
            _lookupsDataService.GetManufacturers(OnManufacturerListLoaded);
            base.OnNavigatedToView(navigationContext, callback);

        }

        /// <summary>
        /// Records the ids chosen for bulk editing on the model and switches to editing mode, then
        /// calls the callback synchronously.
        /// </summary>
        protected override void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
        {
            Title = "Stock - Multiple Record Update";
            IsEditing = true;
            Model.StockIdList = idList;
            callback();
        }

        /// <summary>
        /// Besides answering, this sets QuantityToUpdate and BackgroundProcess, which
        /// ConfirmBackgroundProcess and BackgroundProcessSaveUpdate read later, so it has to run
        /// before them. For example, 250 selected ids give a QuantityToUpdate of 250.
        /// </summary>
        protected override bool IsBackgroundProcess()
        {
            QuantityToUpdate = Model.StockIdList.Count;
            BackgroundProcess = BackgroundProcessEnum.StockUpdate;
            return BackgroundProcessService.IsBackgroundProcessOverTrigger(BackgroundProcess, QuantityToUpdate);
        }

        /// <summary>
        /// If the user declines, nothing is started. If the user confirms, the subscription is made
        /// before the process is started.
        /// </summary>
        protected override void ConfirmBackgroundProcess()
        {
            var message = BackgroundProcessService.GetConfimationMessage(QuantityToUpdate);

            RaiseConfirmInteractionRequest("Update changes", message, (confirmed) =>
            {
                if (confirmed)
                {
                    SubscribeToBackgroundProcess();
                    BackgroundProcessService.StartBackgroundProcess(BackgroundProcess, QuantityToUpdate);
                }
            });
        }

        /// <summary>
        /// The base call comes first, then a one-way request carries the process id, the model and
        /// the site; no reply is awaited here.
        /// </summary>
        protected override void BackgroundProcessSaveUpdate(Guid backgroundProcessId)
        {
            base.BackgroundProcessSaveUpdate(backgroundProcessId);

            DataService.DispatchRequestOneWay(new StockBulkUpdateBackgroundRequest
            {
                ContextBackgroundProcessId = backgroundProcessId,
                RequestDTO = Model,
                CurrentSiteId = AuthorizationService.DefaultSiteLocationId
            });
        }

        /// <summary>
        /// Resets the form with an empty change set, the same way the direct save path does.
        /// </summary>
        protected override void AfterBackgroundProcessingCompleted()
        {
            OnSaved(new StockBulkUpdateDTO { StockChanges = new StockUpdateChangesDTO() });
        }

        private void OnCaseNameListLoaded(IList<LookupHeaderDTO> list)
        {
            CaseNameList = new ObservableCollection<LookupHeaderDTO>(list);
        }

        private void OnExpenseCodeListLoaded(IList<LookupHeaderDTO> list)
        {
            ExpenseCodeList = new ObservableCollection<LookupHeaderDTO>(list);
        }

        private void OnCategoryListLoaded(IList<LookupHeaderDTO> list)
        {
            CategoryList = new ObservableCollection<LookupHeaderDTO>(list);
        }

        private void OnDepotListLoaded(IList<LookupHeaderDTO> list)
        {
            DepotList = new ObservableCollection<LookupHeaderDTO>(list);
        }

        private void OnProductCodeListLoaded(IList<LookupHeaderDTO> list)
        {
            ProductCodeList = new ObservableCollection<LookupHeaderDTO>(list);
        }

        private void OnItemSizeListLoaded(IList<LookupHeaderDTO> list)
        {
            ItemSizeList = new ObservableCollection<LookupHeaderDTO>(list);
        }

        private void OnItemTypeListLoaded(IList<LookupHeaderDTO> list)
        {
            ItemTypeList = new ObservableCollection<LookupHeaderDTO>(list);
        }

        private void OnSupplierListLoaded(IList<ForeignKeyItem> list)
        {
            SupplierList = new ObservableCollection<ForeignKeyItem>(list);
        }

        private void OnManufacturerListLoaded(IList<LookupHeaderDTO> list)
        {
            // Only manufacturers are sorted by Description; the other lists keep the order the
            // service returned.
            ManufacturerList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));
        }

        private void OnBackgroundProcessConfirmed(bool confirmed)
        {
            if (confirmed)
            {
                SubscribeToBackgroundProcess();
                BackgroundProcessService.StartBackgroundProcess(BackgroundProcess, QuantityToUpdate);
            }
        }

    }
}

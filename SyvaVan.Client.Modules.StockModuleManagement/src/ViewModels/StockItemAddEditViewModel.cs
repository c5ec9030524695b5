/*
 * Backs the screen for adding or editing a stock item: it wraps a StockItemFullDTO model and
 * exposes its fields, and its site-specific stock levels and costs, as bindable properties. When
 * the view is initialised, three async loads fill the item-type, manufacturer and supplier pick
 * lists. When editing, the model's current value is added to a list if that list does not already
 * hold it. Manufacturer and supplier can also be chosen from popup lookup views, which answer
 * through one-shot event-aggregator subscriptions. Editing loads the entity by id, a "TrayStock"
 * navigation takes the model from the region context, and saving sends the whole model back in a
 * SaveStockItemRequest.
 */
using FluentValidation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.StockModuleManagement.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Stock;
using SyvaVan.Common.Validation.Stock.CustomValidation;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface. KeepAlive = false makes Prism drop the view from its
    /// region once it is deactivated, so each navigation gets a fresh instance and fresh lists.
    /// </summary>
    [Export(typeof(IStockItemAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockItemAddEditViewModel :
                AddEditRecordViewModel<StockItemFullDTO>, IStockItemAddEditViewModel
    {
        #region Private Fields

        /// <summary>
        /// Source of the three lookup lists loaded in InitViewData.
        /// </summary>
        private readonly IStockModuleManagementDataService _dataService;
        private DelegateCommand _manufacturerLookupCommand;
        private DelegateCommand _supplierLookupCommand;
        /// <summary>
        /// Bound to a command whose action does nothing; see DoNothing.
        /// </summary>
        private DelegateCommand _suppressScanAutoEnter;

        private ObservableCollection<string> _itemTypeList;
        private ObservableCollection<string> _manufacturerList;
        /// <summary>
        /// Full manufacturer headers kept beside the name-only ManufacturerList, so a lookup result
        /// can be matched by Id back to its Description. It stays null until the manufacturer load
        /// completes.
        /// </summary>
        private IEnumerable<StockManufacturerHeaderDTO> _fullManuList;
        private ObservableCollection<string> _supplierList;
        /// <summary>
        /// Full supplier headers, kept for the same Id-to-Description matching as _fullManuList.
        /// </summary>
        private IEnumerable<StockSupplierHeaderDTO> _fullSupplierList;

        #endregion

        #region Constructor

        /// <summary>
        /// The validator gets the settings service and the product-code and GS1 validators, so its
        /// rules can use settings and the custom code and GS1 checks.
        /// </summary>
        [ImportingConstructor]
        public StockItemAddEditViewModel(
            ISettingsService settingsService,
            IStockModuleManagementDataService dataService,
            IStockItemProductCodeValidator stockItemProductCodeValidator,
            IStockItemGS1Validator stockItemGS1Validator)
        {
            _dataService = dataService;
            _manufacturerLookupCommand = new DelegateCommand(FindManufacturer);
            _supplierLookupCommand = new DelegateCommand(FindSupplier);
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);

            Validator = new StockItemValidator(
                            settingsService,
                            stockItemProductCodeValidator,
                            stockItemGS1Validator);
        }
        #endregion

        public ICommand ManufacturerLookupCommand { get { return _manufacturerLookupCommand; } }
        public ICommand SupplierLookupCommand { get { return _supplierLookupCommand; } }
        public ICommand SuppressScanAutoEnter { get { return _suppressScanAutoEnter; } }

        /// <summary>
        /// Like the other model-backed properties below, this reads and writes the model directly
        /// and raises PropertyChanged only when the value really changes.
        /// </summary>
        public String StockTypeName
        {
            get
            {
                return Model.StockTypeName;
            }
            set
            {
                if (Model.StockTypeName != value)
                {
                    Model.StockTypeName = value;
                    RaisePropertyChanged(() => StockTypeName);
                }
            }
        }
        public String Description
        {
            get
            {
                return Model.Description;
            }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }
        public String ManufacturerName
        {
            get
            {
                return Model.ManufacturerName;
            }
            set
            {
                if (Model.ManufacturerName != value)
                {
                    Model.ManufacturerName = value;
                    RaisePropertyChanged(() => ManufacturerName);
                }
            }
        }
        public String SupplierName
        {
            get
            {
                return Model.SupplierName;
            }
            set
            {
                if (Model.SupplierName != value)
                {
                    Model.SupplierName = value;
                    RaisePropertyChanged(() => SupplierName);
                }
            }
        }
        public String SupplierSKU
        {
            get
            {
                return Model.SupplierSKU;
            }
            set
            {
                if (Model.SupplierSKU != value)
                {
                    Model.SupplierSKU = value;
                    RaisePropertyChanged(() => SupplierSKU);
                }
            }
        }
        public String ProductCode
        {
            get
            {
                return Model.ProductCode;
            }
            set
            {
                if (Model.ProductCode != value)
                {
                    Model.ProductCode = value;
                    RaisePropertyChanged(() => ProductCode);
                }
            }
        }

        public String GS1
        {
            get
            {
                return Model.GS1;
            }
            set
            {
                if (Model.GS1 != value)
                {
                    Model.GS1 = value;
                    RaisePropertyChanged(() => GS1);
                }
            }
        }
 
        public int ShelfLife
        {
            get
            {
                return Model.ShelfLife;
            }
            set
            {
                if (Model.ShelfLife != value)
                {
                    Model.ShelfLife = value;
                    RaisePropertyChanged(() => ShelfLife);
                }
            }
        }
        /// <summary>
        /// Changing the quantity also recalculates UnitCost from the current CaseCost.
        /// </summary>
        public int CaseQuantity
        {
            get
            {
                return Model.CaseQuantity;
            }
            set
            {
                if (Model.CaseQuantity != value)
                {
                    Model.CaseQuantity = value;
                    RaisePropertyChanged(() => CaseQuantity);

                    // A zero quantity leaves UnitCost as it was instead of dividing by zero.
                    if (value != 0)
                    {
                        // decimal divided by int gives decimal division, for example CaseCost
                        // 12.00 and CaseQuantity 4 give UnitCost 3.00, or 10.00 and 3 give 3.333…,
                        // with no rounding here.
                        UnitCost = (decimal)(this.CaseCost / this.CaseQuantity);
                    }
                }
            }
        }
        /// <summary>
        /// This and the cost properties below read through Model.StockItemSite, so they need it to
        /// be non-null. CreateDefaultModel guarantees that for new items, and the loaded or
        /// passed-in entity must supply it otherwise.
        /// </summary>
        public int MinimumStockLevel
        {
            get
            {
                return Model.StockItemSite.MinimumStockLevel;
            }
            set
            {
                if (Model.StockItemSite.MinimumStockLevel != value)
                {
                    Model.StockItemSite.MinimumStockLevel = value;
                    RaisePropertyChanged(() => MinimumStockLevel);
                }
            }
        }
        public Nullable<int> MaximumStockLevel
        {
            get
            {
                return Model.StockItemSite.MaximumStockLevel;
            }
            set
            {
                if (Model.StockItemSite.MaximumStockLevel != value)
                {
                    Model.StockItemSite.MaximumStockLevel = value;
                    RaisePropertyChanged(() => MaximumStockLevel);
                }
            }
        }
        public decimal CaseCost
        {
            get
            {
                return Model.StockItemSite.CaseCost;
            }
            set
            {
                if (Model.StockItemSite.CaseCost != value)
                {
                    Model.StockItemSite.CaseCost = value;
                    RaisePropertyChanged(() => CaseCost);

                    // Same guard as in CaseQuantity: only a non-zero quantity recalculates
                    // UnitCost, so setting the case cost while the quantity is 0 leaves UnitCost
                    // untouched.
                    if (CaseQuantity != 0)
                    {
                        UnitCost = (decimal)(this.CaseCost / this.CaseQuantity);
                    }
                }
            }
        }
        /// <summary>
        /// Can also be set directly. A later change to CaseCost or a non-zero CaseQuantity
        /// overwrites a value typed here.
        /// </summary>
        public decimal UnitCost
        {
            get
            {
                return Model.StockItemSite.UnitCost;
            }
            set
            {
                if (Model.StockItemSite.UnitCost != value)
                {
                    Model.StockItemSite.UnitCost = value;
                    RaisePropertyChanged(() => UnitCost);
                }
            }
        }

        public string GroupHeaderText
        {
            get
            {
                // Built on every read from the current default site location, matching the site
                // whose id CreateDefaultModel puts on new items.
                return "Site Specific Details for " + AuthorizationService.DefaultSiteLocation;
            }
        }

        /// <summary>
        /// Names only, sorted, filled by InitViewData. When editing, it may also hold the model's
        /// own type name at index 0.
        /// </summary>
        public ObservableCollection<String> ItemTypeList
        {
            get
            {
                return _itemTypeList;
            }
            set
            {
                if (_itemTypeList != value)
                {
                    _itemTypeList = value;
                    RaisePropertyChanged(() => ItemTypeList);
                }
            }
        }
        public ObservableCollection<String> ManufacturerList
        {
            get
            {
                return _manufacturerList;
            }
            set
            {
                if (_manufacturerList != value)
                {
                    _manufacturerList = value;
                    RaisePropertyChanged(() => ManufacturerList);
                }
            }
        }
        public ObservableCollection<String> SupplierList
        {
            get
            {
                return _supplierList;
            }
            set
            {
                if (_supplierList != value)
                {
                    _supplierList = value;
                    RaisePropertyChanged(() => SupplierList);
                }
            }
        }

        /// <summary>
        /// Subscribes before opening the popup so the selection event published by the lookup view
        /// is not missed. Each click adds one subscription, which the handler removes when it runs.
        /// </summary>
        private void FindManufacturer()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<StockManufacturerHeaderDTO>>().Subscribe(ManufacturerSelectedFromLookup);

            NavigateToView("PopupRegion", "ScanStockManufacturerLookUpView");
        }
        /// <summary>
        /// Unsubscribes first, so one lookup delivers exactly one selection. A null dto leaves the
        /// current manufacturer unchanged.
        /// </summary>
        private void ManufacturerSelectedFromLookup(StockManufacturerHeaderDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<StockManufacturerHeaderDTO>>().Unsubscribe(ManufacturerSelectedFromLookup);

            if (dto != null)
            {
                // Matches by Id against the loaded list and takes the Description from there, not
                // from the dto that was passed in.
                StockManufacturerHeaderDTO manuHeader =
                    _fullManuList.FirstOrDefault(x => x.Id == dto.Id);

                if (manuHeader != null)
                {
                    ManufacturerName = manuHeader.Description;
                    // Raises the notification even if the setter found the name unchanged and
                    // raised nothing.
                    RaisePropertyChanged(() => ManufacturerName);
                }
            }
        }

        /// <summary>
        /// Same subscribe-then-open pattern as FindManufacturer, for suppliers.
        /// </summary>
        private void FindSupplier()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<StockSupplierHeaderDTO>>().Subscribe(SupplierSelectedFromLookup);

            NavigateToView("PopupRegion", "ScanStockSupplierLookUpView");
        }
        /// <summary>
        /// One-shot handler: unsubscribes, ignores null, and resolves the Id through
        /// _fullSupplierList.
        /// </summary>
        private void SupplierSelectedFromLookup(StockSupplierHeaderDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<StockSupplierHeaderDTO>>().Unsubscribe(SupplierSelectedFromLookup);

            if (dto != null)
            {
                StockSupplierHeaderDTO supplierHeader =
                    _fullSupplierList.FirstOrDefault(x => x.Id == dto.Id);

                if (supplierHeader != null)
                {
                    SupplierName = supplierHeader.Description;
                    RaisePropertyChanged(() => SupplierName);
                }
            }
        }

        /// <summary>
        /// The action of SuppressScanAutoEnter. Binding an input to this command makes that input
        /// have no effect.
        /// </summary>
        private void DoNothing()
        {
        }

        /// <summary>
        /// Each AddAsyncInitAction pairs a data-service call with a callback that receives its
        /// result list. The three callbacks touch separate lists and fields, so their order does
        /// not matter to one another.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            AddAsyncInitAction<IList<LookupHeaderDTO>>(_dataService.GetAllStockItemTypes,
                                                       list =>
                                                       {
                                                           // Descriptions only, sorted in ordinal-insensitive
                                                           // default string order, for example "Consumable",
                                                           // "Implant", "Instrument".
                                                           ItemTypeList = new ObservableCollection<String>(list.Select(x => x.Description)
                                                                                                               .OrderBy(x => x));
                                                           if (IsEditing)
                                                           {
                                                               if (!String.IsNullOrEmpty(Model.StockTypeName))
                                                               {
                                                                   String item = ItemTypeList.FirstOrDefault(x => x == Model.StockTypeName);
                                                                   // The item's saved type may be absent from the
                                                                   // loaded list. Inserting it at the top lets the
                                                                   // bound selector still show the current value.
                                                                   if (item == null)
                                                                   {
                                                                       ItemTypeList.Insert(0, Model.StockTypeName);
                                                                   }

                                                                   StockTypeName = Model.StockTypeName;
                                                               }
                                                           }
                                                           else
                                                           {
                                                               // For a new item, the first entry flagged IsDefault
                                                               // becomes the initial type. If none is flagged, the
                                                               // type stays unset.
                                                               LookupHeaderDTO defaultValue = list.FirstOrDefault(lu => lu.IsDefault);
                                                               if (defaultValue != null)
                                                               {
                                                                   StockTypeName = defaultValue.Description;
                                                               }
                                                           }
                                                       });

            AddAsyncInitAction<IList<StockManufacturerHeaderDTO>>(_dataService.GetAllStockManufacturer,
                                                                  list =>
                                                                  {
                                                                      ManufacturerList = new ObservableCollection<String>(list.Select(x => x.Description)
                                                                                                                            .OrderBy(x => x));

                                                                      // Stored for the Id lookup in
                                                                      // ManufacturerSelectedFromLookup.
                                                                      _fullManuList = list;

                                                                      // Same rule as for item types: an edited item's
                                                                      // manufacturer is added to the top of the list if it
                                                                      // is missing. A new item gets no default
                                                                      // manufacturer.
                                                                      if (IsEditing && !String.IsNullOrEmpty(Model.ManufacturerName))
                                                                      {
                                                                          String item = ManufacturerList.FirstOrDefault(x => x == Model.ManufacturerName);
                                                                          if (item == null)
                                                                          {
                                                                              ManufacturerList.Insert(0, Model.ManufacturerName);
                                                                          }

                                                                          ManufacturerName = Model.ManufacturerName;
                                                                      }
                                                                  });

            AddAsyncInitAction<IList<StockSupplierHeaderDTO>>(_dataService.GetAllStockSupplier,
                                                              list =>
                                                              {
                                                                  SupplierList = new ObservableCollection<String>(list.Select(x => x.Description)
                                                                                                                      .OrderBy(x => x));

                                                                  // Stored for the Id lookup in
                                                                  // SupplierSelectedFromLookup.
                                                                  _fullSupplierList = list;

                                                                  // An edited item's supplier is kept selectable by
                                                                  // inserting it at index 0 when the loaded list lacks
                                                                  // it.
                                                                  if (IsEditing && !String.IsNullOrEmpty(Model.SupplierName))
                                                                  {
                                                                      String item = SupplierList.FirstOrDefault(x => x == Model.SupplierName);
                                                                      if (item == null)
                                                                      {
                                                                          SupplierList.Insert(0, Model.SupplierName);
                                                                      }

                                                                      SupplierName = Model.SupplierName;
                                                                  }
                                                              });
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Stock Item";
        }
        /// <summary>
        /// StockItemSite is created here because the site-level properties read through it.
        /// CaseQuantity starts at 1, so the first CaseCost entry immediately gives UnitCost equal
        /// to CaseCost.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new StockItemFullDTO
            {
                IsActive = true,
                StockItemSite = new StockItemSiteDTO(),
                CaseQuantity = 1
            };
            // New items are tied to the user's default site, the same one named in
            // GroupHeaderText.
            Model.StockItemSite.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
        }

        /// <summary>
        /// Loads the entity by id and installs it as Model, then invokes callback only after the
        /// response arrives and Model is set.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Stock Item";

            DispatchRequest<GetStockItemRequest, StockItemResponse>(
                        new GetStockItemRequest { EntityId = id},
                        response =>
                        {
                            StockTypeName = response.Entity.StockTypeName; // this is set so that the value will be displayed in the name as it is edited. 
                            Model = response.Entity;
                            // Signals completion of the editing load only after Model holds the
                            // fetched entity.
                            callback();
                        });
        }

        /// <summary>
        /// Runs the base navigation handling first. Then, when the caller passed
        /// FromFunction=TrayStock, it replaces that model with the StockItemFullDTO taken from the
        /// region context.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext,
                                               Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            if (navigationContext.Parameters["FromFunction"] == "TrayStock")
            {
                Model = GetDataFromRegionContext<StockItemFullDTO>();
                // Re-assigns the type name from the new model, mirroring what the editing path
                // does.
                StockTypeName = Model.StockTypeName;
            }
        }

        /// <summary>
        /// Editing an existing item and adding a new one are checked against separate permissions.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return IsEditing
                ? PermissionEnum.StockItemEdit
                : PermissionEnum.StockItemAdd;
        }

        /// <summary>
        /// Sends the whole current model and passes the entity returned by the server to onSaved,
        /// so the caller sees the saved state and not the local copy.
        /// </summary>
        protected override void DispatchSaveRequest(Action<StockItemFullDTO> onSaved)
        {
            DispatchRequest<SaveStockItemRequest, StockItemResponse>(
                new SaveStockItemRequest { Entity = Model },
                response =>
                {
                    onSaved(response.Entity);
                });
        }

        /// <summary>
        /// Adds nothing beyond the base deactivation handling.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }
    }
}

/*
 * Backs the filter popup for the theatre product type report by keeping the
 * ReportTheatreProductTypeFilterDTO (Filter) in step with bound view properties. Date, text and
 * display-option properties write straight through to Filter. The two time properties keep a
 * DateTime? for the view and push a converted TimeSpan into Filter. Product type and supplier
 * choices share one multi-select interaction request: a Show method builds the item list from
 * lookups loaded in InitViewData and records which list is open, and the confirmed result is
 * routed back to the matching Update method. The save and load overrides convert times to and from
 * tick counts and carry the current dates across a saved-filter load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using SyvaVan.Common.Enums;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(ITheatreProductTypeReportFilterViewModel))]
    public sealed class TheatreProductTypeReportFilterViewModel : ReportFilterSearchViewModel<ReportTheatreProductTypeFilterDTO>, ITheatreProductTypeReportFilterViewModel
    {
        #region Local Variables
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectProductTypeCommand;
        private DelegateCommand _selectSupplierCommand;
        /// <summary>
        /// Records which list the open multi-select dialog belongs to, so HandleMultiSelectResponse
        /// can route the confirmed result; ShowProductType or ShowSupplier sets it before the
        /// request is raised.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// One request serves both the product type and supplier dialogs, and the view reaches it
        /// through SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Filled by the lookup callbacks in InitViewData; it stays null until then, which the Show
        /// methods check.
        /// </summary>
        private IList<ForeignKeyItem> _productTypeList;
        private IList<ForeignKeyItem> _supplierList;
        /// <summary>
        /// These hold the view-side values for the time pickers, while Filter holds the TimeSpan
        /// form. Between CheckFilterSettingsBeforeLoad and UpdateFilterSettingsAfterLoad they hold
        /// Filter's DateFrom and DateTo instead.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;
        #endregion

        #region Commands
        public ICommand SelectProductTypeCommand
        {
            get { return _selectProductTypeCommand; }
        }

        public ICommand SelectSupplierCommand
        {
            get { return _selectSupplierCommand; }
        }
        #endregion

        #region Imported Constructor
        [ImportingConstructor]
        public TheatreProductTypeReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectProductTypeCommand = new DelegateCommand(ShowProductType);
            _selectSupplierCommand = new DelegateCommand(ShowSupplier);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }
        #endregion

        #region View Properties
        public string Title { get { return "Theatre Product Type Report Filter"; } }
        #endregion

        #region Filter Properties
        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set
            {
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        public DateTime? DateTo
        {
            get { return Filter.DateTo; }
            set
            {
                if (Filter.DateTo != value)
                {
                    Filter.DateTo = value;
                    RaisePropertyChanged(() => DateTo);
                }
            }
        }


        /// <summary>
        /// The setter converts the picked DateTime? with ConvertDateToTimeSpan and stores it in
        /// Filter.TimeFrom, so both values change together; the getter returns only the view-side
        /// copy.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        public string TheatreRecordReference
        {
            get { return Filter.TheatreRecordReference; }
            set
            {
                if (Filter.TheatreRecordReference != value)
                {
                    Filter.TheatreRecordReference = value;
                    RaisePropertyChanged(() => TheatreRecordReference);
                }
            }
        }

        public string Product
        {
            get { return Filter.Product; }
            set
            {
                if (Filter.Product != value)
                {
                    Filter.Product = value;
                    RaisePropertyChanged(() => Product);
                }
            }
        }

        public string BarCode
        {
            get { return Filter.BarCode; }
            set
            {
                if (Filter.BarCode != value)
                {
                    Filter.BarCode = value;
                    RaisePropertyChanged(() => BarCode);
                }
            }
        }

        public string DisplayType
        {
            get { return Filter.DisplayType; }
            set
            {
                if (Filter.DisplayType != value)
                {
                    Filter.DisplayType = value;
                    // Both boolean options are derived from DisplayType, so each change notifies
                    // them as well, letting radio-style bindings flip together.
                    RaisePropertyChanged(() => DisplayType);
                    RaisePropertyChanged(() => ProductDisplayType);
                    RaisePropertyChanged(() => ProductTypeDisplayType);
                }
            }
        }

        /// <summary>
        /// Setting true switches DisplayType to "Product", and setting false is ignored, so this
        /// option is cleared only by choosing the other one. For example, with DisplayType
        /// "ProductType", setting this true makes ProductTypeDisplayType read false.
        /// </summary>
        public bool ProductDisplayType
        {
            get { return Filter.DisplayType == "Product"; }
            set { if (value && Filter.DisplayType != "Product") DisplayType = "Product"; }
        }


        public bool ProductTypeDisplayType
        {
            get { return Filter.DisplayType == "ProductType"; }
            set { if (value && Filter.DisplayType != "ProductType") DisplayType = "ProductType"; }
        }


        public bool DisplayDetails
        {
            get { return Filter.DisplayDetails; }
            set
            {
                if (Filter.DisplayDetails != value)
                {
                    Filter.DisplayDetails = value;
                    RaisePropertyChanged(() => DisplayDetails);
                }
            }
        }
        #endregion

        #region Interaction Request Properties
        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }
        #endregion

        #region Interaction Request (Multi Select) Methods

        /// <summary>
        /// The callback acts only when the user confirms, and it reads the content back as the same
        /// list type, so a cancel leaves Filter untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                        HandleMultiSelectResponse(confirmation.Content as List<SelectedItemViewModel>);
                });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Any other _selectedItemEnum value falls through with no change.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.ProductType:
                    UpdateProductTypeFilter(response);
                    break;

                case MultiSelectEnum.Supplier:
                    UpdateSupplierFilter(response);
                    break;
            }
        }
        #endregion

        #region Server Multi-Select Helper Methods
        /// <summary>
        /// With fullReset both id lists become null. Otherwise only empty lists are turned into
        /// null, so after either call a non-null list holds at least one id.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null) return;

            if (fullReset)
            {
                Filter.ProductTypeIds = null;
                Filter.SupplierIds = null;
            }
            else
            {
                if (Filter.ProductTypeIds != null && Filter.ProductTypeIds.Count == 0) Filter.ProductTypeIds = null;

                if (Filter.SupplierIds != null && Filter.SupplierIds.Count == 0) Filter.SupplierIds = null;
            }
        }

        protected override void ClearMultiSelection(string fieldId)
        {
            // fieldId matches the Filter property name, and unrecognised ids are ignored. Clearing
            // sets the list to null and notifies the matching Is...Selected flag.
            switch (fieldId)
            {
                case "ProductTypeIds":
                    Filter.ProductTypeIds = null;
                    RaisePropertyChanged(() => IsProductTypeSelected);
                    break;

                case "SupplierIds":
                    Filter.SupplierIds = null;
                    RaisePropertyChanged(() => IsSupplierSelected);
                    break;
            }
        }
        #endregion

        #region Server Multi-Sites Methods (Product Type)
        private void ShowProductType()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_productTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProductType;

            var modifyList = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                // _productTypeList is filled asynchronously in InitViewData; the command opens no
                // dialog if invoked before that callback has run.
                foreach (var item in _productTypeList) modifyList.Add(new SelectedItemViewModel(item));
            }
            else
            {
                // Inactive items stay hidden unless they are already in Filter.ProductTypeIds, so
                // an existing selection remains visible and can be deselected.
                foreach (var item in _productTypeList)
                {
                    if (item.IsActive || (Filter != null && Filter.ProductTypeIds != null &&
                                          Filter.ProductTypeIds.Contains(item.Id)))
                        modifyList.Add(new SelectedItemViewModel(item));
                }
            }

            // Items whose Id is already in the filter start ticked, so the dialog opens showing
            // the current selection.
            if (Filter != null && Filter.ProductTypeIds != null)
            {
                foreach (var selecteditem in modifyList.Where(x => Filter.ProductTypeIds.Contains(x.Id)))
                {
                    selecteditem.IsSelected = true;
                }
            }

            ShowMultiSelect(modifyList, "Select Product Type");
        }

        private void UpdateProductTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The previous id list is replaced, not merged. If nothing is ticked the result is
                // an empty list, for which IsProductTypeSelected reads false; a null response
                // leaves Filter as it was.
                Filter.ProductTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProductTypeSelected);
            }
        }

        /// <summary>
        /// True only when at least one product type id is set; a null list and an empty list both
        /// read false.
        /// </summary>
        public bool IsProductTypeSelected
        {
            get { return Filter.ProductTypeIds != null && Filter.ProductTypeIds.Count > 0; }
        }

        #endregion

        #region Server Multi-Sites Methods (Supplier)
        /// <summary>
        /// Mirrors ShowProductType for suppliers. It returns without a dialog until _supplierList
        /// has loaded, lists active suppliers plus any already selected (or every supplier when
        /// IsShowInactive), and pre-ticks the current selection.
        /// </summary>
        private void ShowSupplier()
        {
            if (_supplierList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Supplier;

            var modifyList = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _supplierList) modifyList.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (var item in _supplierList)
                {
                    if (item.IsActive || (Filter != null && Filter.SupplierIds != null &&
                                          Filter.SupplierIds.Contains(item.Id)))
                        modifyList.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.SupplierIds != null)
            {
                foreach (var selecteditem in modifyList.Where(x => Filter.SupplierIds.Contains(x.Id)))
                {
                    selecteditem.IsSelected = true;
                }
            }

            ShowMultiSelect(modifyList, "Select Supplier");
        }

        private void UpdateSupplierFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the supplier ids with the ticked ones; an empty tick set gives an empty
                // list, which IsSupplierSelected treats like null.
                Filter.SupplierIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSupplierSelected);
            }
        }

        public bool IsSupplierSelected
        {
            get { return Filter.SupplierIds != null && Filter.SupplierIds.Count > 0; }
        }

        #endregion

        #region CSSD Overrides
        /// <summary>
        /// New filters default to grouping by product type, summary level, and a start date of
        /// today. The saved-filter state is then reset, so the new filter is not linked to a saved
        /// one.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportTheatreProductTypeFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                filter.DisplayDetails = false;
                filter.DisplayType = "ProductType";
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.TheatreProductType;
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // Filter stores times as TimeSpan. These helpers turn them into DateTime? values for
            // the pickers and assign them through the properties, whose setters also write a
            // converted value back to Filter.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            // Lookups arrive through callbacks and are copied into new lists; until each callback
            // runs, the matching select command opens nothing.
            _dataService.GetAllTheatreProductTypes(list => { _productTypeList = new List<ForeignKeyItem>(list); }, true);
            _dataService.GetSuppliers(list => { _supplierList = new List<ForeignKeyItem>(list); }, true);
        }


        protected override void AmendFilterSettingsBeforeSave()
        {
            // The dates are cleared and each TimeSpan is copied into its tick field before the
            // base save step runs; UpdateFilterSettingsAfterLoad reverses the tick conversion.
            Filter.DateFrom = null;
            Filter.DateTo = null;

            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Captures Filter's current dates before the base load step, using the time fields as
            // temporary holders; UpdateFilterSettingsAfterLoad writes them back as DateFrom and
            // DateTo.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // The held dates must be read back before TimeFrom and TimeTo are reassigned, because
            // those setters overwrite _timeFrom and _timeTo. After that, ticks become TimeSpans,
            // and the TimeSpans become picker values whose setters may update Filter's time spans
            // again.
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }
        #endregion

        /// <summary>
        /// Values for _selectedItemEnum; only these two lists use the shared dialog.
        /// </summary>
        private enum MultiSelectEnum
        {
            ProductType = 0,
            Supplier = 1
        }
    }
}

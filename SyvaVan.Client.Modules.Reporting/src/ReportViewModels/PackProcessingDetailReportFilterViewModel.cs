/*
 * A MEF-exported view model for a report filter that exposes the fields of a
 * ReportPackProcessingDetailFilterDTO, held in the base class's Filter, as bindable properties.
 * Each setter raises a change notification only when the value actually differs. Two multi-select
 * filters, owner sites and item types, are driven by Prism commands. Each command builds a
 * checkable list from lookup data loaded asynchronously in InitViewData and raises an interaction
 * request. On confirmation, the checked Ids are written back to the filter. Search turns empty id
 * lists into null before delegating to the base, and CreateDefaultFilter seeds yesterday's start
 * date and the user's default site.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported under its interface so MEF consumers resolve it by contract. Filter,
    /// AuthorizationService, IsShowInactive, ResetSavedFilter and RaisePropertyChanged are
    /// inherited from the generic base and are not declared here.
    /// </summary>
    [Export(typeof(IPackProcessingDetailReportFilterViewModel))]
    public sealed class PackProcessingDetailReportFilterViewModel : ReportFilterSearchViewModel<ReportPackProcessingDetailFilterDTO>, IPackProcessingDetailReportFilterViewModel
    {

        /// <summary>
        /// MEF supplies the lookup service. The commands are bound here, but the Show methods they
        /// call read lists that exist only after InitViewData's callbacks have run.
        /// </summary>
        [ImportingConstructor]
        public PackProcessingDetailReportFilterViewModel(ILookupsDataService dataService)
        {
            this._dataService = dataService;

            this._selectOwnerSiteCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(new Action(ShowOwnerSite));
            this._selectItemTypeCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(new Action(ShowItemType));

            this._selectedItemRequest = new Microsoft.Practices.Prism.Interactivity.InteractionRequest.InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation>();
        }

        public System.Windows.Input.ICommand SelectOwnerSiteCommand
        {
            get { return this._selectOwnerSiteCommand; }
        }

        public System.Windows.Input.ICommand SelectItemTypeCommand
        {
            get { return this._selectItemTypeCommand; }
        }

        public string Title
        {
            get { return "Item Processing Detail Report Filter"; }
        }

        /// <summary>
        /// The owner site selector is shown only when the authorization service reports a
        /// multi-site setup.
        /// </summary>
        public bool IsDisplayOwnerSite
        {
            get
            {
                return this.AuthorizationService.IsMultiSite;
            }
        }

        #region Filter properties

        /// <summary>
        /// Like the other filter properties, it reads and writes straight through to Filter. It
        /// compares before assigning, so setting the same value raises no notification. Filter must
        /// be non-null when any of these properties is accessed.
        /// </summary>
        public DateTime? ReturnDateFrom
        {
            get { return this.Filter.ReturnDateFrom; }
            set
            {
                if (this.Filter.ReturnDateFrom != value)
                {
                    this.Filter.ReturnDateFrom = value;
                    this.RaisePropertyChanged(() => this.ReturnDateFrom);
                }
            }
        }

        public DateTime? ReturnDateTo
        {
            get { return this.Filter.ReturnDateTo; }
            set
            {
                if (this.Filter.ReturnDateTo != value)
                {
                    this.Filter.ReturnDateTo = value;
                    this.RaisePropertyChanged(() => this.ReturnDateTo);
                }
            }
        }

        public string UniqueCode
        {
            get { return this.Filter.UniqueCode; }
            set
            {
                if (this.Filter.UniqueCode != value)
                {
                    this.Filter.UniqueCode = value;
                    this.RaisePropertyChanged(() => this.UniqueCode);
                }
            }
        }

        public string UserCode
        {
            get { return this.Filter.UserCode; }
            set
            {
                if (this.Filter.UserCode != value)
                {
                    this.Filter.UserCode = value;
                    this.RaisePropertyChanged(() => this.UserCode);
                }
            }
        }

        public string Description
        {
            get { return this.Filter.Description; }
            set
            {
                if (this.Filter.Description != value)
                {
                    this.Filter.Description = value;
                    this.RaisePropertyChanged(() => this.Description);
                }
            }
        }

        /// <summary>
        /// The allowed values are offered through DescriptionFilterList, which InitViewData fills.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get { return this.Filter.DescriptionFilterType; }
            set
            {
                if (this.Filter.DescriptionFilterType != value)
                {
                    this.Filter.DescriptionFilterType = value;
                    this.RaisePropertyChanged(() => this.DescriptionFilterType);
                }
            }
        }

        public string GIAI
        {
            get { return this.Filter.GIAI; }
            set
            {
                if (this.Filter.GIAI != value)
                {
                    this.Filter.GIAI = value;
                    this.RaisePropertyChanged(() => this.GIAI);
                }
            }
        }

        /// <summary>
        /// The setter compares references, so assigning a different collection with the same items
        /// still raises a notification.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get
            {
                return this._descriptionFilterList;
            }
            set
            {
                if (this._descriptionFilterList != value)
                {
                    this._descriptionFilterList = value;
                    this.RaisePropertyChanged(() => this.DescriptionFilterList);
                }
            }
        }

        #endregion

        #region Multiselect filters

        #region Fields

        /// <summary>
        /// Set by ShowOwnerSite or ShowItemType just before the interaction is raised. The shared
        /// confirmation callback reads it to decide which filter receives the response, so it
        /// always reflects the most recently opened selection.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        private Microsoft.Practices.Prism.Interactivity.InteractionRequest.InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation> _selectedItemRequest;

        private IList<ForeignKeyItem> _ownerSiteList;
        private IList<LookupHeaderDTO> _itemTypeList;

        #endregion

        public Microsoft.Practices.Prism.Interactivity.InteractionRequest.IInteractionRequest SelectedItemRequest
        {
            get { return this._selectedItemRequest; }
        }

        #region Context menu

        /// <summary>
        /// The list travels in Confirmation.Content, and the callback casts Content back to
        /// List&lt;SelectedItemViewModel&gt;. If the user does not confirm, the filter is left
        /// untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            this._selectedItemRequest.Raise(new Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation() { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                        return;
                    }
                }
            );
        }

        /// <summary>
        /// Any enum value without a case is ignored, leaving the filter unchanged.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (this._selectedItemEnum)
            {
                case MultiSelectEnum.OwnerSite: { this.UpdateOwnerSiteFilter(response); break; }
                case MultiSelectEnum.ItemType: { this.UpdateItemTypeFilter(response); break; }
            }
        }
        #endregion

        #region Multisearch

        /// <summary>
        /// With reset true, the owner sites go back to only the default site and the item type
        /// restriction is removed. With false, empty lists are replaced by null. For example,
        /// unchecking every site leaves Count 0, which becomes null, the same state
        /// ClearMultiSelection produces.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (this.Filter == null) return;
            if (reset == true)
            {
                this.Filter.OwnerSiteIds = new List<Guid>();
                this.Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                this.Filter.ItemTypeIds = null;
            }
            else
            {
                if (this.Filter.OwnerSiteIds != null && this.Filter.OwnerSiteIds.Count == 0) this.Filter.OwnerSiteIds = null;
                if (this.Filter.ItemTypeIds != null && this.Filter.ItemTypeIds.Count == 0) this.Filter.ItemTypeIds = null;
            }
        }

        /// <summary>
        /// The fieldId strings match the DTO property names, and unknown ids are ignored. The
        /// matching IsXSelected notification is raised so the view refreshes its selected state.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "OwnerSiteIds": { this.Filter.OwnerSiteIds = null; this.RaisePropertyChanged(() => this.IsOwnerSiteSelected); break; }
                case "ItemTypeIds": { this.Filter.ItemTypeIds = null; this.RaisePropertyChanged(() => this.IsItemTypeSelected); break; }
            }
        }

        #endregion

        #region Owner Site

        /// <summary>
        /// When inactive entries are hidden, an inactive site is still listed if it is already
        /// selected, so it stays visible and can be unchecked. For example, take site A active,
        /// site B inactive and selected, and site C inactive and unselected: A and B are listed,
        /// and only B is checked.
        /// </summary>
        private void ShowOwnerSite()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (this._ownerSiteList == null)
            {
                return;
            }
            this._selectedItemEnum = MultiSelectEnum.OwnerSite;

            var ownerSites = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                foreach (var ownerSite in this._ownerSiteList) ownerSites.Add(new SelectedItemViewModel(ownerSite));
            }
            else
            {
                foreach (var ownerSite in this._ownerSiteList)
                {
                    if (ownerSite.IsActive == true || (this.Filter != null && this.Filter.OwnerSiteIds != null && this.Filter.OwnerSiteIds.Contains(ownerSite.Id)))
                        ownerSites.Add(new SelectedItemViewModel(ownerSite));
                }
            }
            // The selected marks are applied after filtering, so only listed entries can show as
            // checked.
            if (this.Filter != null && this.Filter.OwnerSiteIds != null)
                foreach (var ownerSite in ownerSites.Where(x => { return this.Filter.OwnerSiteIds.Contains(x.Id); })) ownerSite.IsSelected = true;

            ShowMultiSelect(ownerSites, "Select Owner Site");
        }

        /// <summary>
        /// Replaces the whole list with the checked Ids. Unchecking everything yields an empty
        /// list, which IsOwnerSiteSelected reports as false and Search later turns into null.
        /// </summary>
        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                this.Filter.OwnerSiteIds = response.Where(x => { return x.IsSelected == true; }).Select(x => { return x.Id; }).ToList();
                this.RaisePropertyChanged(() => this.IsOwnerSiteSelected);
            }
        }

        /// <summary>
        /// Reads Filter without a null check, so it needs a filter to exist. Both null and empty
        /// lists count as not selected.
        /// </summary>
        public bool IsOwnerSiteSelected
        {
            get
            {
                return this.Filter.OwnerSiteIds != null && this.Filter.OwnerSiteIds.Count > 0;
            }
        }
        #endregion

        #region Item Type

        /// <summary>
        /// Mirrors ShowOwnerSite over _itemTypeList. Inactive types are kept when already selected,
        /// and entries whose Ids are in the filter are pre-checked.
        /// </summary>
        private void ShowItemType()
        {
            if (this._itemTypeList == null)
            {
                return;
            }
            this._selectedItemEnum = MultiSelectEnum.ItemType;

            var itemTypes = new List<SelectedItemViewModel>();
            if (this.IsShowInactive)
            {
                foreach (var itemType in this._itemTypeList) itemTypes.Add(new SelectedItemViewModel(itemType));
            }
            else
            {
                foreach (var itemType in this._itemTypeList)
                {
                    if (itemType.IsActive == true || (this.Filter != null && this.Filter.ItemTypeIds != null && this.Filter.ItemTypeIds.Contains(itemType.Id)))
                        itemTypes.Add(new SelectedItemViewModel(itemType));
                }
            }

            if (this.Filter != null && this.Filter.ItemTypeIds != null)
                foreach (var itemType in itemTypes.Where(x => { return this.Filter.ItemTypeIds.Contains(x.Id); })) itemType.IsSelected = true;

            ShowMultiSelect(itemTypes, "Select Item Types");
        }

        /// <summary>
        /// A null response leaves the current item type selection as it was.
        /// </summary>
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                this.Filter.ItemTypeIds = response.Where(x => { return x.IsSelected == true; }).Select(x => { return x.Id; }).ToList();
                this.RaisePropertyChanged(() => this.IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get
            {
                return this.Filter.ItemTypeIds != null && this.Filter.ItemTypeIds.Count > 0;
            }
        }



        #endregion

        #endregion

        #region Private members

        /// <summary>
        /// Runs the base initialization first. The description options are built only once, but
        /// every call requests the lookups again and replaces the lists when the callbacks arrive.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // The three options are added in a fixed order: StartsWith, EndsWith, Contains.
            if (this._descriptionFilterList == null)
            {
                this._descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                this._descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                this._descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
                this._descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            // The lookup lists are filled in callbacks. If a selection command runs before its
            // callback has assigned the list, no dialog opens. Owner sites are sorted by
            // description, while item types keep the order the service returns.
            this._dataService.GetAllSiteLocations(list =>
            {
                // A new list is built from the ordered sequence. Later selections therefore do not
                // depend on the service's collection instance.
                this._ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => { return x.Description; }));
            }, true);

            this._dataService.GetAllCombinedPackItemTypes(list =>
            {
                this._itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);

        }

        /// <summary>
        /// Normalization must run before base.Search so the search sees null rather than empty id
        /// lists.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The base creates the filter and invokes the wrapper callback, which sets the start date
        /// before passing the filter on to the caller.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportPackProcessingDetailFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // The default return date starts at the start of yesterday. For example, a run at
                // 14:30 begins the range at midnight the day before.
                filter.ReturnDateFrom = DateTime.Today.AddDays(-1);
                callback(filter);
            });

            // Seeds the owner site selection with the user's default site and raises
            // IsOwnerSiteSelected so the view shows it as selected. ResetSavedFilter is called
            // only after these defaults are written.
            this.Filter.OwnerSiteIds = new List<Guid>();
            this.Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            this.RaisePropertyChanged(() => this.IsOwnerSiteSelected);

            ResetSavedFilter();
        }

        /// <summary>
        /// Supplies the base with the key that identifies this report's filter.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.PackProcessingDetailReport;
        }

        #endregion

        #region Private fields

        private Microsoft.Practices.Prism.Commands.DelegateCommand _selectOwnerSiteCommand;
        private Microsoft.Practices.Prism.Commands.DelegateCommand _selectItemTypeCommand;

        /// <summary>
        /// One value for each multi-select kind, used by HandleMultiSelectResponse to route a
        /// confirmed selection.
        /// </summary>
        private enum MultiSelectEnum
        {
            OwnerSite, ItemType
        }

        private readonly ILookupsDataService _dataService;

        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        #endregion
    }
}

/*
 * Builds and edits the search filter for the tray cost and SMV report. Text, numeric and flag
 * properties write straight through to the inherited Filter object and raise change notifications.
 * Four pickers (transfer point, speciality, owner site, category) each build a tick list from
 * lookup data that InitViewData loads through ILookupsDataService. The picker records which list
 * is open, shows it through one shared interaction request, and writes the ticked ids back into
 * Filter when the dialog is confirmed. Search turns empty id lists into null, and
 * CreateDefaultFilter seeds the owner site list with the user's default site.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// MEF exports this class under its interface, so consumers resolve it by
    /// IPackSMVCostReportFilterViewModel rather than by the concrete type.
    /// </summary>
    [Export(typeof(IPackSMVCostReportFilterViewModel))]
    public sealed class PackSMVCostReportFilterViewModel : ReportFilterSearchViewModel<ReportPackSMVCostFilterDTO>, IPackSMVCostReportFilterViewModel
    {
        #region Fields

        /// <summary>
        /// One dialog request serves all four pickers, so this value records which picker opened it
        /// and tells the confirmation callback which Filter list to write.
        /// </summary>
        private enum MultiSelectEnum { TransferPoint, Speciality, OwnerSite, Category }

        /// <summary>
        /// Supplies the four lookup lists in InitViewData through callbacks.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectOwnerSiteCommand;
        private DelegateCommand _selectCategoryCommand;
        /// <summary>
        /// Each Show method sets this before raising the dialog, and HandleMultiSelectResponse
        /// reads it when the dialog closes.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// The only interaction request in the class; every picker raises it with its own title and
        /// item list.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// These four lookup lists stay null until their data service callback runs; each Show
        /// method returns early while its list is null.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<ForeignKeyItem> _ownerSiteList;
        private IList<LookupHeaderDTO> _categoryList;
        /// <summary>
        /// The choices for the description match type, built once in InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        #endregion //Fields

        #region Commands

        public ICommand SelectTransferPointCommand { get { return _selectTransferPointCommand; } }
        public ICommand SelectSpecialityCommand { get { return _selectSpecialityCommand; } }
        public ICommand SelectOwnerSiteCommand { get { return _selectOwnerSiteCommand; } }
        public ICommand SelectCategoryCommand { get { return _selectCategoryCommand; } }

        #endregion //Commands

        #region Constructors

        /// <summary>
        /// MEF calls this constructor and supplies the data service; no lookup data is requested
        /// here, only in InitViewData.
        /// </summary>
        [ImportingConstructor]
        public PackSMVCostReportFilterViewModel(ILookupsDataService dataService)
            : base()
        {
            _dataService = dataService;

            //Intialize Commands
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion Constructors

        #region Properties

        public string Title { get { return "Tray Cost and SMV Report Filter"; } }

        //Displays Owner Site Option only if multiple sites are available
        public bool IsDisplayOwnerSite
        {
            // False while the site list has not arrived or holds a single site; for example, two
            // sites give true. The site callback in InitViewData raises the change notification
            // for this property.
            get { return _ownerSiteList != null && _ownerSiteList.Count > 1; }
        }

        /// <summary>
        /// This and the following scalar properties keep no state of their own: they read and write
        /// Filter, so Filter must be set before the view binds. Notification is raised only when
        /// the value actually changes.
        /// </summary>
        public string Description 
        {
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public ReportFilterTypeEnum DescriptionFilterType
        {
            get { return Filter.DescriptionFilterType; }
            set
            {
                if (Filter.DescriptionFilterType != value)
                {
                    Filter.DescriptionFilterType = value;
                    RaisePropertyChanged(() => DescriptionFilterType);
                }
            }
        }

        public string UniqueCode 
        {
            get { return Filter.UniqueCode; }
            set
            {
                if (Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public string UserCode 
        {
            get { return Filter.UserCode; }
            set
            {
                if (Filter.UserCode != value)
                {
                    Filter.UserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        public string GIAI 
        {
            get { return Filter.GIAI; }
            set
            {
                if (Filter.GIAI != value)
                {
                    Filter.GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }

        /// <summary>
        /// Nullable, so null means no value is entered; the lifted != treats a change between null
        /// and a number as a change.
        /// </summary>
        public float? TraySMV 
        {
            get { return Filter.TraySMV; }
            set
            {
                if (Filter.TraySMV != value)
                {
                    Filter.TraySMV = value;
                    RaisePropertyChanged(() => TraySMV);
                }
            }
        }

        /// <summary>
        /// Holds the comparison type applied to TraySMV, kept on Filter beside the value.
        /// </summary>
        public ReportNumericFilterTypeEnum TraySMVFilterType
        {
            get { return Filter.TraySMVFilterType; }
            set
            {
                if (Filter.TraySMVFilterType != value)
                {
                    Filter.TraySMVFilterType = value;
                    RaisePropertyChanged(() => TraySMVFilterType);
                }
            }
        }

        public float? TrayCost
        {
            get { return Filter.TrayCost; }
            set
            {
                if (Filter.TrayCost != value)
                {
                    Filter.TrayCost = value;
                    RaisePropertyChanged(() => TrayCost);
                }
            }
        }

        /// <summary>
        /// Holds the comparison type applied to TrayCost, in the same way as TraySMVFilterType.
        /// </summary>
        public ReportNumericFilterTypeEnum TrayCostFilterType
        {
            get { return Filter.TrayCostFilterType; }
            set
            {
                if (Filter.TrayCostFilterType != value)
                {
                    Filter.TrayCostFilterType = value;
                    RaisePropertyChanged(() => TrayCostFilterType);
                }
            }
        }

        public bool IncludeNonActivePacks 
        {
            get { return Filter.IncludeNonActivePacks; }
            set
            {
                if (Filter.IncludeNonActivePacks != value)
                {
                    Filter.IncludeNonActivePacks = value;
                    RaisePropertyChanged(() => IncludeNonActivePacks);
                }
            }
        }

        /// <summary>
        /// InitViewData fills the backing field directly, so the first list is not announced
        /// through this setter.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get { return _descriptionFilterList; }
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        #endregion //Properties

        #region Multi Select Functions

        /// <summary>
        /// The view binds to this request to show the multi-select dialog that ShowMultiSelect
        /// raises.
        /// </summary>
        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The callback runs when the dialog closes and casts Content back to
            // List<SelectedItemViewModel>, so the dialog must leave a list of that type there.
            _selectedItemRequest.Raise(new Confirmation() { Title = title, Content = content }, confirmation =>
            {
                // A cancelled dialog leaves Filter unchanged.
                if (confirmation.Confirmed)
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
            });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // The switch has no default branch, so an unlisted value writes nothing.
            switch(_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
                    break;
                case MultiSelectEnum.Category:
                    UpdateCategoryFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset false it only turns empty id lists into null; with true it clears the
        /// transfer point and category ids and puts back the default owner site.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null)
                return;

            if (fullReset)
            {
                Filter.TransferPointIds = null;
                // The default site list is rebuilt fresh, so a full reset always ends with exactly
                // the user's default site selected.
                Filter.OwnerSiteIds = new List<Guid>(); //Add Default Owner Site by Default
                Filter.OwnerSiteIds.Add(base.AuthorizationService.DefaultSiteLocationId); 
                Filter.CategoryIds = null;
            }
            else
            {
                // For example, confirming the transfer point dialog with nothing ticked stores a
                // list with Count 0, and this step turns it into null before the search runs.
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0) //Set Empty List To Null
                    Filter.TransferPointIds = null;
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0) //Set Empty List To Null
                    Filter.SpecialityIds = null;
                if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0) //Set Empty List To Null
                    Filter.OwnerSiteIds = null;
                if (Filter.CategoryIds != null && Filter.CategoryIds.Count == 0) //Set Empty List To Null
                    Filter.CategoryIds = null;
            }
            
        }

        /// <summary>
        /// The fieldId values match the Filter property names; any other string is ignored. Each
        /// case raises the matching Is*Selected flag so the view updates.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch(fieldId)
            {
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;
                case "OwnerSiteIds":
                    Filter.OwnerSiteIds = null;
                    RaisePropertyChanged(() => IsOwnerSiteSelected);
                    break;
                case "CategoryIds":
                    Filter.CategoryIds = null;
                    RaisePropertyChanged(() => IsCategorySelected);
                    break;
            }
        }

        /// <summary>
        /// Builds the transfer point tick list, pre-ticks the ids already in Filter, and opens the
        /// shared dialog.
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // This must be set before ShowMultiSelect so the confirmation callback routes the
            // response to UpdateTransferPointFilter.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            var selectedList = new List<SelectedItemViewModel>();

            //Full list of Transfer Points
            if (IsShowInactive)
            {
                // _transferPointList is filled asynchronously in InitViewData. If the command runs
                // before the data arrives, the list is still null and no dialog opens.
                foreach (var item in _transferPointList)
                {
                    selectedList.Add(new SelectedItemViewModel(item));
                }
            }
            else //Active Only List of Transfer Points
            {
                foreach (var item in _transferPointList)
                {
                    // An inactive transfer point stays in the list when Filter already holds its
                    // id, so an existing choice can still be seen and unticked. For example, an
                    // inactive point with id X appears only if TransferPointIds contains X.
                    if (item.IsActive || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id)))
                    {
                        selectedList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Ticks every listed item whose id is already in the filter, so the dialog opens
            // showing the current selection.
            if (Filter != null && Filter.TransferPointIds != null)
                foreach (var item in selectedList.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                    item.IsSelected = true;

            ShowMultiSelect(selectedList, "Select Transfer Point");
        }

        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the id list with the ticked ids only. If nothing is ticked this gives
                // an empty list, which makes IsTransferPointSelected false and is set to null by
                // the next Search.
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        public bool IsTransferPointSelected
        {
            get
            {
                // Reads Filter without a null check, so it relies on Filter being set whenever the
                // view asks for it.
                return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0;
            }
        }

        /// <summary>
        /// Follows the same steps as ShowTransferPoint over the speciality lookup, keeping inactive
        /// specialities that are already selected.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            // Routes the confirmed response to UpdateSpecialityFilter.
            _selectedItemEnum = MultiSelectEnum.Speciality;
            var selectedList = new List<SelectedItemViewModel>();

            //Full list of Specialities
            if (IsShowInactive)
            {
                foreach (var item in _specialityList)
                {
                    selectedList.Add(new SelectedItemViewModel(item));
                }
            }
            else //Active Only List of Specialities
            {
                foreach (var item in _specialityList)
                {
                    if (item.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id)))
                    {
                        selectedList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.SpecialityIds != null)
                foreach (var item in selectedList.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                    item.IsSelected = true;

            ShowMultiSelect(selectedList, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces SpecialityIds with the ticked ids; an empty result is set to null by
                // the next Search.
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get
            {
                return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0;
            }
        }

        /// <summary>
        /// Follows the same steps as ShowTransferPoint over the site list. After
        /// CreateDefaultFilter, the user's default site starts ticked.
        /// </summary>
        private void ShowOwnerSite()
        {
            if (_ownerSiteList == null)
            {
                return;
            }
            // Routes the confirmed response to UpdateOwnerSiteFilter.
            _selectedItemEnum = MultiSelectEnum.OwnerSite;
            var selectedList = new List<SelectedItemViewModel>();

            //Full list of Owner Sites
            if (IsShowInactive)
            {
                foreach (var item in _ownerSiteList)
                {
                    selectedList.Add(new SelectedItemViewModel(item));
                }
            }
            else //Active Only List of Owner Sites
            {
                foreach (var item in _ownerSiteList)
                {
                    if (item.IsActive || (Filter != null && Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Contains(item.Id)))
                    {
                        selectedList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.OwnerSiteIds != null)
                foreach (var item in selectedList.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                    item.IsSelected = true;

            ShowMultiSelect(selectedList, "Select Owner Site");
        }

        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Unticking every site leaves an empty list, which the next Search turns into
                // null, so no site limit is sent.
                Filter.OwnerSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        public bool IsOwnerSiteSelected
        {
            get
            {
                return Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0;
            }
        }

        /// <summary>
        /// Follows the same steps as ShowTransferPoint over the pack category lookup.
        /// </summary>
        private void ShowCategory()
        {
            if (_categoryList == null)
            {
                return;
            }
            // Routes the confirmed response to UpdateCategoryFilter.
            _selectedItemEnum = MultiSelectEnum.Category;
            var selectedList = new List<SelectedItemViewModel>();

            //Full list of Categories
            if (IsShowInactive)
            {
                foreach (var item in _categoryList)
                {
                    selectedList.Add(new SelectedItemViewModel(item));
                }
            }
            else //Active Only List of Categories
            {
                foreach (var item in _categoryList)
                {
                    if (item.IsActive || (Filter != null && Filter.CategoryIds != null && Filter.CategoryIds.Contains(item.Id)))
                    {
                        selectedList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.CategoryIds != null)
                foreach (var item in selectedList.Where(x => Filter.CategoryIds.Contains(x.Id)))
                    item.IsSelected = true;

            ShowMultiSelect(selectedList, "Select Category");
        }

        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces CategoryIds with the ticked ids; an empty result is set to null by the
                // next Search.
                Filter.CategoryIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        public bool IsCategorySelected
        {
            get
            {
                return Filter.CategoryIds != null && Filter.CategoryIds.Count > 0;
            }
        }

        #endregion //Multi Select Functions

        #region Functions        

        /// <summary>
        /// Runs the base initialisation first, then fills the local choice list and requests the
        /// four lookups.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            //Initialise Description Filter List
            if (_descriptionFilterList == null)
            {
                // The null guard means repeated calls do not add duplicate entries; the three
                // choices appear in the order they are added.
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.BeginsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Is);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            // The passed true flag and the list loads are asynchronous. The pickers open only once
            // each callback has stored its list.
            _dataService.GetAllPackCategories(list =>
            {
                // Each callback replaces its list with a new copy, so a later InitViewData call
                // swaps in fresh data rather than merging.
                _categoryList = new List<LookupHeaderDTO>(list);
            }, true);

            _dataService.GetAllTransferPoints(list =>
            {
                // Transfer points and sites are sorted by Description for the picker; categories
                // and specialities keep the order the service returns.
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllPackSpecialities(list =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);

            _dataService.GetAllSiteLocations(list =>
            {
                _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Only the site callback raises a notification, because IsDisplayOwnerSite is the
                // only bound property that depends on a lookup list.
                RaisePropertyChanged(() => IsDisplayOwnerSite);
            }, true);
        }

        #region Exposed Functions

        /// <summary>
        /// Runs before the base search so that every id list with no entries reaches it as null.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false); //Sets any empty lists to null
            base.Search();
        }

        /// <summary>
        /// The caller's callback is passed through to the base unchanged. The owner site default
        /// below is then applied to whatever Filter holds once the base call returns.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportPackSMVCostFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                callback.Invoke(filter);
            });

            // Starts every new default filter with only the user's default site selected, then
            // raises IsOwnerSiteSelected so the view shows it as chosen.
            Filter.OwnerSiteIds = new List<Guid>(); //Add Default Owner Site by Default
            Filter.OwnerSiteIds.Add(base.AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsOwnerSiteSelected);
            // Called only after the owner site default is in place on Filter.
            ResetSavedFilter();
        }

        #endregion Exposed Functions

        /// <summary>
        /// Tells the base class which report this filter belongs to.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.PackSMVCost;
        }

        #endregion Functions
    }
}

/*
 * Backs the filter panel for searching despatch packs in an area. Its text fields and page size
 * write straight into the inherited Filter object, and four multi-select pickers cover
 * specialities, item types, transfer points and store locations. InitViewData starts four
 * asynchronous lookup loads whose callbacks fill the picker source lists. Each Show method records
 * which picker is open in _selectedItemEnum, builds SelectedItemViewModel rows pre-ticked from the
 * filter's current ids, and raises SelectedItemRequest. On confirmation, HandleMultiSelectResponse
 * routes the rows by that stored enum to the matching Update method, which writes the ticked ids
 * back to Filter, and empty id lists are turned into null before each search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using Confirmation = Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// Exported under IDespatchPacksInAreaFilterViewModel, so the MEF container supplies it
    /// wherever that interface is imported and builds it through the importing constructor.
    /// </summary>
    [Export(typeof(IDespatchPacksInAreaFilterViewModel))]
    public class DespatchPacksInAreaFilterViewModel: EditFilterSearchViewModel<PacksInAreaFilterDTO>, IDespatchPacksInAreaFilterViewModel
    {
        /// <summary>
        /// Source of the four lookup lists; its calls deliver results through callbacks, not return
        /// values.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Identifies which picker dialog is open, so the shared confirmation callback knows which
        /// filter id list to overwrite.
        /// </summary>
        private enum MultiSelectEnum
        {
            Speciality,
            ItemType,
            TransferPoint,
            StoreLocation
        }
        private DelegateCommand _selectSpecialityCommand;
        private readonly DelegateCommand _suppressScanAutoEnter;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectStoreLocationCommand;

        /// <summary>
        /// Set by each Show method before the dialog is raised and read by
        /// HandleMultiSelectResponse when it closes. Since one field serves all pickers, it
        /// reflects only the most recently opened one.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// Single request object shared by all four pickers; the view listens to it through
        /// SelectedItemRequest and opens the dialog when Raise is called.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Picker source lists; each stays null until its InitViewData callback replaces it, and
        /// the matching Show method returns early while it is null.
        /// </summary>
        private IEnumerable<LookupHeaderDTO> _specialityList;
        private IList<LookupHeaderDTO> _itemTypeList;
        private IList<ForeignKeyItem> _transferPointList;
        private IList<ForeignKeyItem> _storeLocationList;

        /// <summary>
        /// Only wires the commands and the request; no lookup data is fetched here, that happens in
        /// InitViewData.
        /// </summary>
        [ImportingConstructor]
        public DespatchPacksInAreaFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectStoreLocationCommand = new DelegateCommand(ShowStoreLocation);
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }
        
        #region "Properties"

        public string Title
        {
            get { return "Despatch Items In Area Filter"; }
        }

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        public ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }

        public ICommand SuppressScanAutoEnter
        {
            get
            {
                return _suppressScanAutoEnter;
            }
        }

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public ICommand SelectStoreLocationCommand
        {
            get { return _selectStoreLocationCommand; }
        }

        /// <summary>
        /// Each text property reads and writes the matching Filter field directly and raises a
        /// change notification only when the value differs, so assigning the same value again is
        /// silent.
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
        /// Mapped onto Filter.PageSize, which CreateDefaultFilter seeds from the ClientPageSize
        /// system setting.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get
            {
                return Filter.PageSize;
            }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        /// <summary>
        /// Action behind SuppressScanAutoEnter; executing that command has no effect.
        /// </summary>
        private void DoNothing()
        {
        }
        #endregion

        #region "Multi Select"

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// The same list instance travels as the confirmation Content; the dialog ticks or unticks
        /// its rows and the callback casts it back. If the user cancels, Confirmed is false and the
        /// filter keeps its previous ids.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                });
        }

        /// <summary>
        /// Routes on _selectedItemEnum alone; the rows themselves carry no indication of which
        /// picker produced them.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.StoreLocation:
                    UpdateStoreLocationFilter(response);
                    break;
            }
        }
        
        /// <summary>
        /// With fullReset false, only empty lists are replaced by null: SpecialityIds of [] becomes
        /// null while [3, 5] is left as is. PackItemTypeIds is tested with Any() instead of Count,
        /// with the same effect. A null Filter makes the call do nothing.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null) return;

            if (fullReset)
            {
                Filter.SpecialityIds = null;
                Filter.PackItemTypeIds = null;
                Filter.TransferPointIds = null;
                Filter.DespatchStoreLocationIds = null;
            }
            else
            {
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0) Filter.SpecialityIds = null;
                if (Filter.PackItemTypeIds != null && !Filter.PackItemTypeIds.Any()) Filter.PackItemTypeIds = null;
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0) Filter.TransferPointIds = null;
                if (Filter.DespatchStoreLocationIds != null && Filter.DespatchStoreLocationIds.Count == 0) Filter.DespatchStoreLocationIds = null;
            }
        }

        

        private void ShowSpeciality()
        {
            // Set before the null check below, so the enum changes even when no dialog opens.
            _selectedItemEnum = MultiSelectEnum.Speciality;

            var multiSiteViewModelList = new List<SelectedItemViewModel>();

            // _specialityList is filled asynchronously by InitViewData. Until that callback has
            // run the list is null and no dialog is opened. The same applies to the other three
            // Show methods.
            if (_specialityList == null) return;
            foreach (var lookup in _specialityList)
            {
                multiSiteViewModelList.Add(new SelectedItemViewModel(lookup));
            }

            // Pre-ticks rows whose Id is already in the filter. Filter ids absent from the lookup
            // list get no row, so they are gone after a confirmed dialog, because the update
            // rebuilds the list from the rows alone.
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var site in multiSiteViewModelList.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    site.IsSelected = true;
                }
            }

            ShowMultiSelect(multiSiteViewModelList, "Select Speciality");
        }

        /// <summary>
        /// Replaces SpecialityIds with the Ids of ticked rows in row order: rows 4, 7, 9 with 7 and
        /// 9 ticked give [7, 9]. Nothing ticked gives an empty list, which Search later turns into
        /// null. A null response leaves the filter unchanged.
        /// </summary>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        /// <summary>
        /// True only when SpecialityIds holds at least one id; null and empty both give false. Its
        /// change notification comes from UpdateSpecialityFilter, not from Filter itself.
        /// </summary>
        public bool IsSpecialitySelected
        {
            get
            {
                return Filter.SpecialityIds != null ? Filter.SpecialityIds.Count > 0 : false;
            }
        }

        /// <summary>
        /// Same flow as ShowSpeciality, over the combined pack item type lookups and
        /// Filter.PackItemTypeIds.
        /// </summary>
        private void ShowItemType()
        {
            _selectedItemEnum = MultiSelectEnum.ItemType;

            var multiSiteViewModelList = new List<SelectedItemViewModel>();

            if (_itemTypeList == null) return;
            foreach (var site in _itemTypeList)
            {
                multiSiteViewModelList.Add(new SelectedItemViewModel(site));
            }

            if (Filter != null && Filter.PackItemTypeIds != null)
            {
                foreach (var site in multiSiteViewModelList.Where(x => Filter.PackItemTypeIds.Contains(x.Id)))
                {
                    site.IsSelected = true;
                }
            }

            ShowMultiSelect(multiSiteViewModelList, "Select Item Type");
        }

        /// <summary>
        /// Same as UpdateSpecialityFilter, writing PackItemTypeIds and notifying
        /// IsItemTypeSelected.
        /// </summary>
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.PackItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        /// <summary>
        /// Uses Any(), giving the same result as the Count checks of the other three flags.
        /// </summary>
        public bool IsItemTypeSelected
        {
            get
            {
                return Filter.PackItemTypeIds != null && Filter.PackItemTypeIds.Any();
            }
        }

        /// <summary>
        /// Same flow as ShowSpeciality, over the transfer locations of the default site and
        /// Filter.TransferPointIds.
        /// </summary>
        private void ShowTransferPoint()
        {
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            var multiSiteViewModelList = new List<SelectedItemViewModel>();

            if (_transferPointList == null) return;
            foreach (var site in _transferPointList)
            {
                multiSiteViewModelList.Add(new SelectedItemViewModel(site));
            }

            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (var site in multiSiteViewModelList.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    site.IsSelected = true;
                }
            }

            ShowMultiSelect(multiSiteViewModelList, "Select Transfer Points");
        }

        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        public bool IsTransferPointSelected
        {
            get
            {
                return Filter.TransferPointIds != null ? Filter.TransferPointIds.Count > 0 : false;
            }
        }

        /// <summary>
        /// Same flow as ShowSpeciality; the store location picker is backed by
        /// Filter.DespatchStoreLocationIds.
        /// </summary>
        private void ShowStoreLocation()
        {
            _selectedItemEnum = MultiSelectEnum.StoreLocation;

            var multiSiteViewModelList = new List<SelectedItemViewModel>();

            if (_storeLocationList == null) return;
            foreach (var site in _storeLocationList)
            {
                multiSiteViewModelList.Add(new SelectedItemViewModel(site));
            }

            if (Filter != null && Filter.DespatchStoreLocationIds != null)
            {
                foreach (var site in multiSiteViewModelList.Where(x => Filter.DespatchStoreLocationIds.Contains(x.Id)))
                {
                    site.IsSelected = true;
                }
            }

            ShowMultiSelect(multiSiteViewModelList, "Select Store Locations");
        }

        /// <summary>
        /// Writes DespatchStoreLocationIds, the filter field behind the store location picker.
        /// </summary>
        private void UpdateStoreLocationFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.DespatchStoreLocationIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsStoreLocationSelected);
            }
        }

        public bool IsStoreLocationSelected
        {
            get
            {
                return Filter.DespatchStoreLocationIds != null ? Filter.DespatchStoreLocationIds.Count > 0 : false;
            }
        }
        #endregion

        #region "Overrides"

        /// <summary>
        /// Calls base first, then starts the four lookup loads. Each callback builds a fresh
        /// collection from the returned items, so a picker opened before its callback runs does
        /// nothing, and one opened after sees the full list.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            _dataService.GetAllPackSpecialities(list =>
            {
                _specialityList = new System.Collections.ObjectModel.ObservableCollection<LookupHeaderDTO>(list);
            }
                , false);

            _dataService.GetAllCombinedPackItemTypes(list =>
            {
                _itemTypeList = new List<LookupHeaderDTO>(list);
            }
                , false);

            _dataService.GetAllTransferLocationsByDefaultSite(list =>
            {
                _transferPointList = new System.Collections.ObjectModel.ObservableCollection<ForeignKeyItem>(list);
            }
                , false);

            _dataService.GetAllDepatchStoreLocationList(list =>
            {
                _storeLocationList = new System.Collections.ObjectModel.ObservableCollection<ForeignKeyItem>(list);
            }
                , false);
        }

        /// <summary>
        /// Empty id lists are normalized to null before the base search runs, so a picker confirmed
        /// with nothing ticked is sent the same way as one never used.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// Read from the ClientPageSize system setting on each access, the same value
        /// CreateDefaultFilter puts into PageSize.
        /// </summary>
        protected override int MinimumRecordsPerPage
        {
            get { return SettingService.GetSystemSetting<int>(SystemSettingEnum.ClientPageSize); }
        }

        /// <summary>
        /// Extends the base default filter with the client page size and the user's default site
        /// location before handing it to the caller's callback.
        /// </summary>
        protected override void CreateDefaultFilter(Action<PacksInAreaFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                filter.PageSize = SettingService.GetSystemSetting<int>(SystemSettingEnum.ClientPageSize);
                filter.SiteLocationId = this.AuthorizationService.DefaultSiteLocationId;
                callback(filter);
            });

            // Taken after the base call returns, so it reflects Filter at that moment; the page
            // size and site set above are included only if the callback has already run by then.
            OriginalFilter = (PacksInAreaFilterDTO)Filter.Clone();
        }
        #endregion
    }
}

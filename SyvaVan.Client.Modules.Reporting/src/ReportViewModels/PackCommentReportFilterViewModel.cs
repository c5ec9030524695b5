/*
 * Builds and edits the filter for the item comments report in a filter view model that inherits
 * its search, saved-filter and default-filter flow from ReportFilterSearchViewModel. Text and flag
 * fields are thin wrappers over the shared Filter object, and each wrapper raises a change notice
 * only when the value really differs. Six multi-select fields follow one cycle: a command calls a
 * Show method, which records the field in _selectedItemEnum and raises a confirmation dialog over
 * lookup lists loaded in InitViewData. On confirm, HandleMultiSelectResponse passes the result to
 * the matching Update method, which writes the ids back to Filter. Search then turns empty id
 * lists into null before the base search runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to the MEF container under the interface, so callers resolve it through
    /// IPackCommentReportFilterViewModel rather than the concrete type.
    /// </summary>
    [Export(typeof(IPackCommentReportFilterViewModel))]
    public sealed class PackCommentReportFilterViewModel : ReportFilterSearchViewModel<ReportPackCommentFilterDTO>, IPackCommentReportFilterViewModel
    {
        /// <summary>
        /// Names the multi-select field whose dialog is open, so the one shared dialog callback
        /// knows which filter list to write.
        /// </summary>
        private enum MultiSelectEnum 
        {
            TransferPoint,
            Speciality,
            OwnerSite,
            Category,
            ItemType,
            CommentPosition
        };

        #region --> Data Members <--

        /// <summary>
        /// Lookup service used only in InitViewData to fill the five lists the selection dialogs
        /// draw from.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        #region --> Commands <--

        /// <summary>
        /// One command per multi-select field, created once in the constructor and handed out
        /// unchanged by the matching read-only properties.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectOwnerSiteCommand;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectCategoryCommand;
        private DelegateCommand _selectCommentPositionCommand;

        #endregion

        /// <summary>
        /// Set by each Show method just before its dialog is raised and read when the dialog
        /// closes. Only one dialog's target is tracked at a time, so the most recent Show call
        /// decides which filter a confirmation updates.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// The single interaction request shared by all six selection dialogs; the view binds to it
        /// through SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Lookup sources for the dialogs. Each stays null until its service callback runs, and the
        /// Show methods return early while it is null.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<LookupHeaderDTO> _categoryList;
        private IList<ForeignKeyItem> _ownerSiteList;
        private IList<LookupHeaderDTO> _itemTypeList;
        /// <summary>
        /// Choice lists for the two text-match modes, built once in InitViewData.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private System.Collections.ObjectModel.ObservableCollection<ReportFilterTypeEnum> _commentTextFilterList;

        #endregion

        #region --> Construction <--

        /// <summary>
        /// MEF supplies the lookup service. Commands and the interaction request are created here
        /// so they exist before the view binds to them.
        /// </summary>
        [ImportingConstructor]
        public PackCommentReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectTransferPointCommand = new DelegateCommand(this.ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(this.ShowSpeciality);
            _selectOwnerSiteCommand = new DelegateCommand(this.ShowOwnerSite);
            _selectItemTypeCommand = new DelegateCommand(this.ShowItemType);
            _selectCategoryCommand = new DelegateCommand(this.ShowCategory);
            _selectCommentPositionCommand = new DelegateCommand(this.ShowCommentPosition);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion


        #region --> Functions <--

        /// <summary>
        /// Bound by the view; running it opens the transfer point selection dialog when that list
        /// has loaded.
        /// </summary>
        public ICommand SelectTransferPointCommand
        {
            get
            {
                return _selectTransferPointCommand;
            }
        }

        public ICommand SelectSpecialityCommand
        {
            get
            {
                return _selectSpecialityCommand;
            }
        }

        public ICommand SelectOwnerSiteCommand
        {
            get
            {
                return _selectOwnerSiteCommand;
            }
        }

        public ICommand SelectCategoryCommand
        {
            get
            {
                return _selectCategoryCommand;
            }
        }

        public ICommand SelectItemTypeCommand
        {
            get
            {
                return _selectItemTypeCommand;
            }
        }

        public ICommand SelectCommentPositionCommand
        {
            get
            {
                return _selectCommentPositionCommand;
            }
        }

        #endregion

        #region --> Properties <--

        /// <summary>
        /// Fixed window title; it does not depend on the filter.
        /// </summary>
        public string Title
        {
            get
            {
                return "Item Comments Report Filter";
            }
        }

        /// <summary>
        /// True only after site locations have loaded and there is more than one. With a single
        /// site there is nothing to choose, so the owner-site control can stay hidden. The
        /// site-load callback raises this notice once the list arrives.
        /// </summary>
        public Boolean IsDisplayOwnerSite
        {
            get
            {
                return _ownerSiteList != null && _ownerSiteList.Count > 1;
            }
        }

        /// <summary>
        /// Like the other scalar properties below, reads and writes go straight to Filter, so
        /// Filter must be set before the view binds. Equal values are skipped so no redundant
        /// change notice fires.
        /// </summary>
        public String Description
        {
            get
            {
                return Filter.Description;
            }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Picks how Description is matched; the view offers values from DescriptionFilterList.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get
            {
                return Filter.DescriptionFilterType;
            }
            set
            {
                if (Filter.DescriptionFilterType != value)
                {
                    Filter.DescriptionFilterType = value;
                    RaisePropertyChanged(() => DescriptionFilterType);
                }
            }
        }

        public String UniqueCode
        {
            get
            {
                return Filter.UniqueCode;
            }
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
            get
            {
                return Filter.UserCode;
            }
            set
            {
                if (Filter.UserCode != value)
                {
                    Filter.UserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        public String GIAI
        {
            get
            {
                return Filter.GIAI;
            }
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
        /// Nullable, so the filter can express yes, no, or no restriction.
        /// </summary>
        public Boolean? IsChecklist
        {
            get
            {
                return Filter.IsChecklist;
            }
            set
            {
                if (Filter.IsChecklist != value)
                {
                    Filter.IsChecklist = value;
                    RaisePropertyChanged(() => IsChecklist);
                }
            }
        }

        public Boolean? IsLabel
        {
            get
            {
                return Filter.IsLabel;
            }
            set
            {
                    if (Filter.IsLabel != value)
                {
                    Filter.IsLabel = value;
                    RaisePropertyChanged(() => IsLabel);
                }
            }
        }

        public String CommentText
        {
            get
            {
                return Filter.CommentText;
            }
            set
            {
                if (Filter.CommentText != value)
                {
                    Filter.CommentText = value;
                    RaisePropertyChanged(() => CommentText);
                }
            }
        }

        /// <summary>
        /// Match mode for CommentText, chosen from CommentTextFilterList.
        /// </summary>
        public ReportFilterTypeEnum CommentTextFilterType
        {
            get
            {
                return Filter.CommentTextFilterType;
            }
            set
            {
                if (Filter.CommentTextFilterType != value)
                {
                    Filter.CommentTextFilterType = value;
                    RaisePropertyChanged(() => CommentTextFilterType);
                }
            }
        }

        public Boolean IncludeInactive
        {
            get
            {
                return Filter.IncludeInactive;
            }
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        /// <summary>
        /// The setter raises a notice only when a different collection instance is assigned; items
        /// added to the existing collection notify through ObservableCollection itself.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get
            {
                return _descriptionFilterList;
            }
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<ReportFilterTypeEnum> CommentTextFilterList
        {
            get
            {
                return _commentTextFilterList;
            }
            set
            {
                if (_commentTextFilterList != value)
                {
                    _commentTextFilterList = value;
                    RaisePropertyChanged(() => CommentTextFilterList);
                }
            }
        }

        /// <summary>
        /// Exposed as the interface type so the view can attach its dialog trigger without reaching
        /// the concrete request.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        #endregion


        #region --> Private / Protected Methods <--

        /// <summary>
        /// Raises the shared dialog with the prepared items as its content. The callback acts only
        /// on a confirmed result. Content is cast back with "as", so anything other than a
        /// List&lt;SelectedItemViewModel&gt; arrives as null, and every Update method ignores null.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, String title)
        {
            _selectedItemRequest.Raise(new Confirmation()
            {
                Title = title,
                Content = content
            }, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    this.HandleMultiSelectResponse(confirmation.Content as List<SelectedItemViewModel>);
                }
            });
        }

        /// <summary>
        /// Sends the confirmed list to the Update method for the field recorded in
        /// _selectedItemEnum. Any other value falls to the default branch and changes nothing.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Category:
                    UpdateCategoryFilter(response);
                    break;
                case MultiSelectEnum.CommentPosition:
                    UpdateCommentPositionFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// With reset true it clears every multi-select list and seeds the owner sites with the
        /// user's default site. With false it only turns empty lists into null, so "nothing ticked"
        /// and "never set" reach the search the same way. It does nothing when there is no Filter
        /// yet.
        /// </summary>
        private void ResetMultiSiteLists(Boolean reset)
        {
            if (Filter == null)
                return;

            if (reset)
            {
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.OwnerSiteIds = new List<Guid>();
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.ItemTypeIds = null;
                Filter.CategoryIds = null;
                Filter.CommentPosition = null;
            }
            else
            {
                // For example, a transfer point dialog confirmed with every box unticked leaves an
                // empty list here, and this step stores it as null.
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                    Filter.TransferPointIds = null;

                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                    Filter.SpecialityIds = null;

                if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0)
                    Filter.OwnerSiteIds = null;

                if (Filter.CategoryIds != null && Filter.CategoryIds.Count == 0)
                    Filter.CategoryIds = null;

                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
                    Filter.ItemTypeIds = null;

                if (Filter.CommentPosition != null && Filter.CommentPosition.Count == 0)
                    Filter.CommentPosition = null;
            }
        }

        /// <summary>
        /// The base class calls this with a DTO property name to clear one selection. Each known
        /// name nulls that list and refreshes its Is*Selected flag; an unrecognised name is
        /// ignored.
        /// </summary>
        protected override void ClearMultiSelection(String fieldId)
        {
            switch (fieldId)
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
                case "ItemTypeIds":
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
                case "CategoryIds":
                    Filter.CategoryIds = null;
                    RaisePropertyChanged(() => IsCategorySelected);
                    break;
                case "CommentPosition":
                    Filter.CommentPosition = null;
                    RaisePropertyChanged(() => IsCommentPositionSelected);
                    break;
                default:
                    break;
            }
        }

        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // Recorded before the dialog is raised, because HandleMultiSelectResponse reads it in
            // the dialog's callback.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // When inactive items are hidden, an inactive item is still listed if it is already
            // selected, so an existing choice is neither hidden nor lost on confirm. Example: A
            // active, B inactive and selected, C inactive gives the list A, B.
            if (IsShowInactive == true)
            {
                // Include all
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    itemList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                // Only include if active - or currently selected
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    if (item.IsActive || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id)))
                        itemList.Add(new SelectedItemViewModel(item));
                }
            }

            // Pre-ticks the items already in the filter so the dialog opens showing the current
            // selection.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (SelectedItemViewModel item in itemList.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces the stored ids with the ids of the ticked items. If none are ticked this stores
        /// an empty list, which Search later turns into null.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// Drives the view's "has selection" state; it is false for both null and empty lists.
        /// </summary>
        public Boolean IsTransferPointSelected
        {
            get
            {
                return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0;
            }
        }

        /// <summary>
        /// Same pattern as ShowTransferPoint, over the speciality lookups and Filter.SpecialityIds.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            if (IsShowInactive == true)
            {
                // Include all
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    itemList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                // Only include if active - or currently selected
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    if (item.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id)))
                        itemList.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (SelectedItemViewModel item in itemList.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Speciality");
        }

        /// <summary>
        /// Writes the ticked speciality ids; a null response from a failed cast is ignored.
        /// </summary>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public Boolean IsSpecialitySelected
        {
            get
            {
                return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0;
            }
        }

        /// <summary>
        /// Same pattern over site locations. Because the default filter seeds the user's default
        /// site, that site is usually pre-ticked here.
        /// </summary>
        private void ShowOwnerSite()
        {
            if (_ownerSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.OwnerSite;
            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            if (IsShowInactive == true)
            {
                // Include all
                foreach (ForeignKeyItem item in _ownerSiteList)
                {
                    itemList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                // Only include if active - or currently selected
                foreach (ForeignKeyItem item in _ownerSiteList)
                {
                    if (item.IsActive || (Filter != null && Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Contains(item.Id)))
                        itemList.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.OwnerSiteIds != null)
            {
                foreach (SelectedItemViewModel item in itemList.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Owner Site");
        }

        /// <summary>
        /// Stores the ticked site ids; unticking every site leaves an empty list until Search nulls
        /// it.
        /// </summary>
        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OwnerSiteIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        public Boolean IsOwnerSiteSelected
        {
            get
            {
                return Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0;
            }
        }

        /// <summary>
        /// Same pattern over category lookups and Filter.CategoryIds.
        /// </summary>
        private void ShowCategory()
        {
            if (_categoryList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Category;
            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            if (IsShowInactive == true)
            {
                // Include all
                foreach (LookupHeaderDTO item in _categoryList)
                {
                    itemList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                // Only include if active - or currently selected
                foreach (LookupHeaderDTO item in _categoryList)
                {
                    if (item.IsActive || (Filter != null && Filter.CategoryIds != null && Filter.CategoryIds.Contains(item.Id)))
                        itemList.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.CategoryIds != null)
            {
                foreach (SelectedItemViewModel item in itemList.Where(x => Filter.CategoryIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Category");
        }

        /// <summary>
        /// Writes the ticked category ids back to Filter.
        /// </summary>
        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CategoryIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        public Boolean IsCategorySelected
        {
            get
            {
                return Filter.CategoryIds != null && Filter.CategoryIds.Count > 0;
            }
        }

        /// <summary>
        /// Unlike the other Show methods this has no lookup list and no null guard. Its three
        /// entries are fixed in code, so the dialog can open before InitViewData finishes.
        /// </summary>
        private void ShowCommentPosition()
        {
            _selectedItemEnum = MultiSelectEnum.CommentPosition;
            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Always add all items
            itemList.Add(new SelectedItemViewModel("1", "0", true));
            itemList.Add(new SelectedItemViewModel("2", "1", true));
            itemList.Add(new SelectedItemViewModel("3", "2", true));

            // Positions are stored as integers, so each entry's Name is parsed with int.Parse and
            // compared to the stored values to decide which boxes start ticked.
            if (Filter != null && Filter.CommentPosition != null)
            {
                foreach (SelectedItemViewModel item in itemList.Where(x => Filter.CommentPosition.Contains(int.Parse(x.Name))))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Comment Position");
        }

        /// <summary>
        /// Stores the ticked positions as integers parsed from each item's Name, the same
        /// conversion ShowCommentPosition uses to pre-tick them.
        /// </summary>
        private void UpdateCommentPositionFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CommentPosition = response.Where(x => x.IsSelected == true).Select(x => int.Parse(x.Name)).ToList();
                RaisePropertyChanged(() => IsCommentPositionSelected);
            }
        }

        public Boolean IsCommentPositionSelected
        {
            get
            {
                return Filter.CommentPosition != null && Filter.CommentPosition.Count > 0;
            }
        }

        /// <summary>
        /// Same pattern over the combined item type lookups and Filter.ItemTypeIds.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;
            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            if (IsShowInactive == true)
            {
                // Include all
                foreach (LookupHeaderDTO item in _itemTypeList)
                {
                    itemList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                // Only include if active - or currently selected
                foreach (LookupHeaderDTO item in _itemTypeList)
                {
                    if (item.IsActive || (Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(item.Id)))
                        itemList.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (SelectedItemViewModel item in itemList.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Item Type");
        }

        /// <summary>
        /// Writes the ticked item type ids back to Filter.
        /// </summary>
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public Boolean IsItemTypeSelected
        {
            get
            {
                return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0;
            }
        }

        /// <summary>
        /// The base setup runs first. The null checks stop a second call from replacing collections
        /// the view is already bound to, while the lookup lists are fetched again on every call.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new System.Collections.ObjectModel.ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Equals);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Begins);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            if (_commentTextFilterList == null)
            {
                _commentTextFilterList = new System.Collections.ObjectModel.ObservableCollection<ReportFilterTypeEnum>();
                _commentTextFilterList.Add(ReportFilterTypeEnum.Equals);
                _commentTextFilterList.Add(ReportFilterTypeEnum.Begins);
                _commentTextFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            // The lookup lists are filled in callbacks. Each Show method reads the matching list,
            // so no dialog opens until these calls have completed.
            _dataService.GetAllTransferPoints(
                list =>
                {
                    // Transfer points and site locations are ordered by Description. The other
                    // three lists keep the order the service returns.
                    _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                },
                true
            );

            _dataService.GetAllPackSpecialities(
                list =>
                {
                    _specialityList = new List<LookupHeaderDTO>(list);
                },
                true
            );

            _dataService.GetAllPackCategories(
                list =>
                {
                    _categoryList = new List<LookupHeaderDTO>(list);
                },
                true
            );

            _dataService.GetAllCombinedPackItemTypes(
                list =>
                {
                    _itemTypeList = new List<LookupHeaderDTO>(list);
                },
                true
            );

            _dataService.GetAllSiteLocations(
                list =>
                {
                    _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                    // Only this callback raises a notice, because IsDisplayOwnerSite is the only
                    // bound property that depends on a loaded list.
                    RaisePropertyChanged(() => IsDisplayOwnerSite);
                },
                true
            );
        }

        /// <summary>
        /// Empty selections are turned into null first, so the base search sees no restriction
        /// instead of a list that matches nothing.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// Delegates creation to the base class and passes the new filter on to the caller. After
        /// the base call returns, the owner sites are replaced with a fresh list, so any earlier
        /// owner-site choice is dropped.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportPackCommentFilterDTO> callback)
        {
            base.CreateDefaultFilter(
                filter => 
                {
                    callback.Invoke(filter);
                }
            );

            // Reset view specific fields
            Filter.OwnerSiteIds = new List<Guid>();

            // The default site is added only when an authorization service is available; without
            // one the owner-site list stays empty.
            if (AuthorizationService != null)
            {
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            }
            // Refreshes the owner-site flag, because the list was replaced without going through
            // UpdateOwnerSiteFilter.
            RaisePropertyChanged(() => IsOwnerSiteSelected);

            // Reset saved filter
            ResetSavedFilter();            
        }

        /// <summary>
        /// Key under which the base class saves and loads this report's filter.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.PackCommentReport;
        }
        #endregion
    }
}

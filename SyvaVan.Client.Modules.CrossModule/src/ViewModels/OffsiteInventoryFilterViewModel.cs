/*
 * Edits a PackFilterDTO for searching inventory held at transfer locations, through the
 * filter-editing base class. Plain fields write straight through to Filter. Five commands open
 * pickers: four flat multi-select dialogs share one interaction request and the position tree uses
 * another. Each Show method first records its picker in _selectedItemEnum, so the confirmed dialog
 * result is routed to the matching Update method, which rewrites one list on Filter and raises its
 * IsXSelected flag. Lookup lists arrive by callbacks from InitViewData, and Search fills in and
 * later removes a default transfer point list around the base search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// MEF exports the class under its interface, and KeepAlive = false lets Prism discard the view
    /// model once its view leaves the region.
    /// </summary>
    [Export(typeof (IOffsiteInventoryFilterViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class OffsiteInventoryFilterViewModel : EditFilterSearchViewModel<PackFilterDTO>, IOffsiteInventoryFilterViewModel
    {
        /// <summary>
        /// Supplies the four lookup lists that InitViewData caches for the pickers.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private readonly DelegateCommand _selectItemTypeCommand;
        private readonly DelegateCommand _selectTransferPointCommand;
        private readonly DelegateCommand _selectPositionTreeCommand;
        private readonly DelegateCommand _selectPriorityCommand;
        private readonly DelegateCommand _selectSpecialityCommand;
        /// <summary>
        /// Written by each Show method before its dialog opens and read by both response handlers
        /// when the dialog closes, so the picker opened last decides where a response goes.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// Carries the flat item-type, transfer point, priority and speciality lists to the view.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Carries the area/description tree used for position selection.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _treeViewRequest;
        /// <summary>
        /// The four lookup caches below stay null until their InitViewData callbacks run, and while
        /// null the matching picker returns without raising a dialog.
        /// </summary>
        private IEnumerable<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _itemTypeList;
        private IEnumerable<TrackingStatusAreaDTO> _packStatusArea;
        private IEnumerable<LookupHeaderDTO> _packSpecialities;
        /// <summary>
        /// True only between SetTransferPointsBeforeSearch filling in every transfer point id and
        /// ClearTransferPointsAfterSearch removing them again; IsSkipFilterChangeCheck reads it in
        /// between.
        /// </summary>
        private bool _transferPointsAddedByDefault;

        [ImportingConstructor]
        public OffsiteInventoryFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            // The commands are built without a can-execute check, so the view can invoke them at
            // any time, including before the lookups have loaded.
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectPositionTreeCommand = new DelegateCommand(ShowPositionTree);
            _selectPriorityCommand = new DelegateCommand(ShowPriority);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _treeViewRequest = new InteractionRequest<Confirmation>();
        }

        public string Title
        {
            get { return "Transfer Location Inventory Item Filter"; }
        }
        /// <summary>
        /// This and the following text properties read and write Filter directly, so they assume a
        /// filter already exists. The inequality check keeps a repeated value from raising
        /// PropertyChanged.
        /// </summary>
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

        /// <summary>
        /// Nullable to allow a third state. CreateDefaultFilter starts it at true.
        /// </summary>
        public bool? IsTrackable
        {
            get { return Filter.IsTrackable; }
            set
            {
                if (Filter.IsTrackable != value)
                {
                    Filter.IsTrackable = value;
                    RaisePropertyChanged(() => IsTrackable);
                }
            }
        }

        /// <summary>
        /// The page size of the search is stored on the filter itself, so it travels with the other
        /// criteria.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        public ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public ICommand SelectPositionTreeCommand
        {
            get { return _selectPositionTreeCommand; }
        }

        public ICommand SelectPriorityCommand
        {
            get { return _selectPriorityCommand; }
        }

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        #region MultiSelect handling

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// The callback runs when the dialog closes. The list sent as Content is cast back from the
        /// confirmation, and it is applied only when Confirmed is true, so cancelling leaves Filter
        /// unchanged.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                new Confirmation {Title = title, Content = content},
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse((List<SelectedItemViewModel>) confirmation.Content);
                    }
                }
                );
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Position is not handled here, because the tree dialog returns through
            // HandleTreeViewResponse instead.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.Priority:
                    UpdatePriorityFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
            }
        }

        /// <summary>
        /// fullReset clears every multi-select list, position included. The partial reset only
        /// turns empty lists into null.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            // Partial reset example: a user who unticks every transfer point leaves an empty list,
            // which becomes null here before Search decides whether to fill in defaults.
            if (Filter == null)
                return;

            if (fullReset)
            {
                Filter.DefaultTransferPointIds = null;
                Filter.PositionDescriptions = null;
                Filter.CombinedPackItemTypeIds = null;
                Filter.PackPriorities = null;
                Filter.SpecialityIds = null;
            }
            else
            {
                if ((Filter.DefaultTransferPointIds != null) && (Filter.DefaultTransferPointIds.Count == 0))
                    Filter.DefaultTransferPointIds = null;
                if ((Filter.CombinedPackItemTypeIds != null) && (Filter.CombinedPackItemTypeIds.Count == 0))
                    Filter.CombinedPackItemTypeIds = null;
                if ((Filter.PackPriorities != null) && (Filter.PackPriorities.Count == 0))
                    Filter.PackPriorities = null;
                if ((Filter.SpecialityIds != null) && (Filter.SpecialityIds.Count == 0))
                    Filter.SpecialityIds = null;
                if ((Filter.PositionDescriptions != null) && (Filter.PositionDescriptions.Count == 0))
                    Filter.PositionDescriptions = null;
            }
        }

        public IInteractionRequest TreeViewRequest
        {
            get { return _treeViewRequest; }
        }

        private void ShowTreeView(List<SelectedItemTreeViewModel> content, string title)
        {
            _treeViewRequest.Raise(
                new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleTreeViewResponse((List<SelectedItemTreeViewModel>)confirmation.Content);
                    }
                }
                );
        }

        private void HandleTreeViewResponse(List<SelectedItemTreeViewModel> response)
        {
            // Only the position picker uses the tree dialog, so any other recorded picker is
            // ignored.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Position:
                    UpdatePositionTreeFilter(response);
                    break;
            }
        }

        #endregion

        #region ItemType

        private void ShowItemType()
        {
            // The picker is recorded before the null check below, so an early return still changes
            // where the next response would be routed.
            _selectedItemEnum = MultiSelectEnum.ItemType;
            var content = new List<SelectedItemViewModel>();

            if (_itemTypeList == null) return;
            foreach (var itemType in _itemTypeList)
            {
                // Inactive item types are listed only when the filter already holds their id, so
                // an earlier selection of an inactive type stays visible and can be unticked. An
                // inactive type that is not selected is left out.
                if (itemType.IsActive || (Filter != null && Filter.CombinedPackItemTypeIds != null && Filter.CombinedPackItemTypeIds.Contains(itemType.Id)))
                {
                    // LimitedUse and Implant get fixed display labels, and all other types use the
                    // label chosen by the single-argument constructor.
                    switch (itemType.Name)
                    {
                        case LookupNameEnum.LimitedUse:
                        {
                            content.Add(new SelectedItemViewModel(itemType, "Limited Use"));
                            break;
                        }
                        case LookupNameEnum.Implant:
                        {
                            content.Add(new SelectedItemViewModel(itemType, "Implant"));
                            break;
                        }
                        default:
                        {
                            content.Add(new SelectedItemViewModel(itemType));
                            break;
                        }
                    }
                }
            }

            // Ticks the entries whose ids are already in the filter so the dialog opens showing
            // the current selection.
            if (Filter != null && Filter.CombinedPackItemTypeIds != null)
            {
                foreach (var item in content.Where(x => Filter.CombinedPackItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The whole list is replaced by the ticked ids. Ticking nothing stores an empty
                // list, which Search later turns into null.
                Filter.CombinedPackItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get { return Filter.CombinedPackItemTypeIds != null && Filter.CombinedPackItemTypeIds.Count > 0; }
        }

        #endregion

        #region TransferPoint

        private void ShowTransferPoint()
        {
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            var tps = new List<SelectedItemViewModel>();
            // No active/inactive filtering here: every cached transfer point is offered, in the
            // Description order set in InitViewData.
            if (_transferPointList == null) return;
            foreach (var transferPoint in _transferPointList)
            {
                tps.Add(new SelectedItemViewModel(transferPoint));
            }

            if (Filter != null && Filter.DefaultTransferPointIds != null)
            {
                foreach (var item in tps.Where(x => Filter.DefaultTransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(tps, "Select Transfer Point");
        }

        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the chosen transfer point ids. An empty result makes
                // SetTransferPointsBeforeSearch send every transfer point.
                Filter.DefaultTransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        public bool IsTransferPointSelected
        {
            get { return Filter.DefaultTransferPointIds != null && Filter.DefaultTransferPointIds.Count > 0; }
        }

        #endregion

        #region Priority

        private void ShowPriority()
        {
            _selectedItemEnum = MultiSelectEnum.Priority;
            var priorities = new List<SelectedItemViewModel>();
            // The three fixed entries use the enum member text as Name, so selection matching
            // below and Enum.Parse in UpdatePriorityFilter round-trip: Permanent becomes
            // "Permanent" and then PackPriorityEnum.Permanent again.
            priorities.Add(new SelectedItemViewModel("None", PackPriorityEnum.None.ToString(), true));
            priorities.Add(new SelectedItemViewModel("Permanent", PackPriorityEnum.Permanent.ToString(), true));
            priorities.Add(new SelectedItemViewModel("Temporary", PackPriorityEnum.Temporary.ToString(), true));

            if (Filter != null && Filter.PackPriorities != null)
            {
                // Each stored priority is matched to its entry by enum name and ticked.
                foreach (var pp in Filter.PackPriorities)
                {
                    priorities.FirstOrDefault(x => x.Name == pp.ToString()).IsSelected = true;
                }
            }

            ShowMultiSelect(priorities, "Select Priority");
        }

        private void UpdatePriorityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // A fresh list is built on every confirmed response, so earlier priorities are
                // dropped, not merged.
                Filter.PackPriorities = new List<PackPriorityEnum>();
                foreach (var item in response.Where(x => x.IsSelected))
                {
                    Filter.PackPriorities.Add((PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), item.Name));
                }

                RaisePropertyChanged(() => IsPrioritySelected);
            }
        }

        public bool IsPrioritySelected
        {
            get { return Filter.PackPriorities != null && Filter.PackPriorities.Count > 0; }
        }

        #endregion

        #region Speciality

        private void ShowSpeciality()
        {
            _selectedItemEnum = MultiSelectEnum.Speciality;
            var specialities = new List<SelectedItemViewModel>();
            // Specialities are listed as cached, with no active check, and ticked by id from the
            // filter.
            if (_packSpecialities == null) return;
            foreach (var spec in _packSpecialities)
            {
                specialities.Add(new SelectedItemViewModel(spec));
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var item in specialities.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(specialities, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Ticked ids replace the stored ones. An empty result is normalised to null before
                // searching.
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        #endregion

        #region Position

        private void ShowPositionTree()
        {
            // Builds one parent node per status area, with one child per status description, all
            // starting unticked.
            _selectedItemEnum = MultiSelectEnum.Position;
            var positions = new List<SelectedItemTreeViewModel>();

            if (_packStatusArea == null) return;
            foreach (var position in _packStatusArea)
            {
                var area = new SelectedItemTreeViewModel();
                var desc = new List<SelectedItemTreeViewModel>();
                foreach (var detail in position.StatusDescList)
                {
                    var subItem = new SelectedItemTreeViewModel()
                                      {
                                          Description = detail,
                                          IsSelected = false,
                                      };
                    desc.Add(subItem);
                }
                area.Description = position.AreaDescription;
                area.IsSelected = false;
                area.Children = desc;

                positions.Add(area);
            }

            // Children whose descriptions are in the filter are ticked. A parent is ticked only
            // when every child is: with three children and two stored, it stays unticked, and with
            // all three it is ticked. An area with no children counts as fully ticked, because
            // zero equals zero.
            if (Filter != null && Filter.PositionDescriptions != null)
            {
                foreach (var item in positions)
                {
                    foreach (var subItem in item.Children.Where(x => Filter.PositionDescriptions.Contains(x.Description)))
                    {
                        subItem.IsSelected = true;
                    }
                    if (item.Children.Count() == item.Children.Where(x => x.IsSelected).Count())
                    {
                        item.IsSelected = true;
                    }
                }
            }

            ShowTreeView(positions, "Select Current Position");
        }

        private void UpdatePositionTreeFilter(List<SelectedItemTreeViewModel> response)
        {
            if (response != null)
            {
                // Only child descriptions are collected. The parent's own IsSelected is never
                // read, so an area adds to the filter only through its ticked children.
                Filter.PositionDescriptions = new List<string>();
                foreach (var item in response)
                {
                    foreach (var subItem in item.Children)
                    {
                        if (subItem.IsSelected)
                        {
                            Filter.PositionDescriptions.Add(subItem.Description);
                        }
                    }
                }

                // Set on every confirmed tree response, even one that leaves the description list
                // empty.
                Filter.IsOffsitePositionDescription = true;

                RaisePropertyChanged(() => IsPositionSelected);
            }
        }

        public bool IsPositionSelected
        {
            get { return Filter.PositionDescriptions != null && Filter.PositionDescriptions.Count > 0; }
        }

        #endregion

        #region Prepare for search

        private void SetTransferPointsBeforeSearch()
        {
            // With no transfer point chosen, every cached transfer point id is sent. For example,
            // five loaded points and none ticked search all five, and the flag records that the
            // list was supplied here, not by the user.
            if (Filter.DefaultTransferPointIds == null || !Filter.DefaultTransferPointIds.Any())
            {
                Filter.DefaultTransferPointIds = _transferPointList.Select(tp => tp.Id).ToList();
                _transferPointsAddedByDefault = true;
            }
            else
            {
                _transferPointsAddedByDefault = false;
            }
        }

        private void ClearTransferPointsAfterSearch()
        {
            // Only lists added by default are removed, so a user's own selection survives the
            // search.
            if (_transferPointsAddedByDefault)
            {
                Filter.DefaultTransferPointIds = null;
                _transferPointsAddedByDefault = false;
            }
        }

        #endregion

        #region Override functions

        protected override void InitViewData()
        {
            // The base initialisation runs first, then the four lookups are requested, and each
            // one replaces its cache when its callback runs.
            base.InitViewData();

            // The lookups are loaded by callbacks; a picker opened before its callback runs shows
            // no dialog.
            _dataService.GetAllCombinedPackItemTypes(
                delegate(IList<LookupHeaderDTO> list)
                {
                    _itemTypeList = new List<LookupHeaderDTO>(list);
                }, false);

            // Transfer points are sorted by Description once here, which fixes their order in the
            // picker.
            _dataService.GetAllTransferPointsAssocatedToWorkstationDisplayLevel(
                list => _transferPointList =
                        new List<ForeignKeyItem>(list.OrderBy(x => x.Description)),
                false);

            _dataService.GetTrackingOffsiteStatusAreaList(delegate(IList<TrackingStatusAreaDTO> list)
            {
                _packStatusArea = new List<TrackingStatusAreaDTO>(list);
            });

            _dataService.GetAllPackSpecialities(delegate(IList<LookupHeaderDTO> list)
            {
                _packSpecialities = new List<LookupHeaderDTO>(list);
            }, false);
        }

        protected override void Search()
        {
            // Empty lists must become null before the transfer point check, so an emptied
            // selection is treated as none and gets the full default list.
            ResetMultiSiteLists(false);
            SetTransferPointsBeforeSearch();
            // These two values are forced on every search, and IsSkipFilterChangeCheck ignores
            // both properties so the forced values do not count as user changes.
            Filter.PackDetailIds = null; // not needed here
            Filter.IsTemplate = false; // not interested in templates

            base.Search();

            // Runs after the base search returns, so the defaulted ids exist only for the duration
            // of that call.
            ClearTransferPointsAfterSearch();
        }

        protected override void CreateDefaultFilter(Action<PackFilterDTO> callback)
        {
            // The base builds Filter, then IsTrackable is set to true and the view is notified.
            base.CreateDefaultFilter(callback);

            Filter.IsTrackable = true;
            RaisePropertyChanged(() => IsTrackable);

            // Snapshot taken after the IsTrackable default, so that default is part of the
            // baseline and is not counted as a change.
            OriginalFilter = (PackFilterDTO)Filter.Clone();
        }

        /// <summary>
        /// Names properties whose differences from OriginalFilter are ignored.
        /// DefaultTransferPointIds is ignored only while the flag shows it was filled in by
        /// SetTransferPointsBeforeSearch. All other names go to the base rule.
        /// </summary>
        protected override bool IsSkipFilterChangeCheck(string filterPropertyName)
        {
            switch (filterPropertyName)
            {
                case "IsTemplate":
                case "PackDetailIds":
                    return true;
                case "DefaultTransferPointIds":
                    return _transferPointsAddedByDefault;
                default:
                    return base.IsSkipFilterChangeCheck(filterPropertyName);
            }
        }
        #endregion

        /// <summary>
        /// Identifies which picker is open. Only Position is routed through the tree handler; the
        /// other four go through the multi-select handler.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint,
            Position,
            ItemType,
            Priority,
            Speciality
        }
    }
}

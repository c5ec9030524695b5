/*
 * Builds the filter for the returns-by-location summary totals report: a date range, a time range
 * and eight lists of chosen ids, each picked through one shared pick-list dialog. InitViewData
 * starts eight lookup requests whose callbacks fill the private lists. Each Show method reads one
 * list, ticks the ids already in Filter, records which list is open in _selectedItemEnum and
 * raises SelectedItemRequest. On confirmation, HandleMultiSelectResponse uses that recorded value
 * to write the ticked ids back into Filter. Before a save the dates are dropped and the times kept
 * as ticks. After a load the dates from before the load are put back and the ticks become times
 * again.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Common.TransferObjects.Report;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Admin;

    /// <summary>
    /// MEF exports the class under its interface, so consumers resolve it through
    /// IWashAreaReturnsByLocationTotalReportFilterViewModel and not through the concrete type.
    /// </summary>
    [Export(typeof(IWashAreaReturnsByLocationTotalReportFilterViewModel))]
    public sealed class WashAreaReturnsByLocationTotalReportFilterViewModel : ReportFilterSearchViewModel<ReportWashAreaReturnsByLocationTotalFilterDTO>, IWashAreaReturnsByLocationTotalReportFilterViewModel
    {
        /// <summary>
        /// Supplies the eight lookup lists. Its calls take callbacks, so the lists are filled only
        /// when each callback runs.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Each of the eight command fields is bound to one Show method in the constructor and
        /// exposed read-only through a matching ICommand property.
        /// </summary>
        private DelegateCommand _selectTheatreCommand;
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectCostCentreCommand;
        private DelegateCommand _selectBudgetHolderCommand;
        private DelegateCommand _selectLevel1Command;
        private DelegateCommand _selectLevel2Command;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectCategoryCommand;
        /// <summary>
        /// Records which pick list the dialog was last opened for. A Show method sets it before
        /// raising the request, and HandleMultiSelectResponse reads it to decide which Filter list
        /// receives the answer.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// One interaction request is shared by all eight pick lists. The view listens to it
        /// through SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// The lookup lists stay null until their InitViewData callback runs. A Show method returns
        /// without opening a dialog while its list is still null.
        /// </summary>
        private IList<ForeignKeyItem> _theatreList;
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _budgetHolderList;
        private IList<LookupHeaderDTO> _level1List;
        private IList<LookupHeaderDTO> _level2List;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _categoryList;
        private IList<LookupHeaderDTO> _costCentreList;
        /// <summary>
        /// Holds the time pickers' values as DateTime? while Filter keeps the TimeSpan form. During
        /// a load, these two fields also hold the current dates between
        /// CheckFilterSettingsBeforeLoad and UpdateFilterSettingsAfterLoad.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        /// <summary>
        /// MEF calls this constructor and passes in the lookup service. The lists are not requested
        /// here; they are requested in InitViewData.
        /// </summary>
        [ImportingConstructor]
        public WashAreaReturnsByLocationTotalReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            // The commands are built without a can-execute delegate, so they are always enabled. A
            // press made before the lists arrive is ignored by the null check in each Show method.
            _selectTheatreCommand = new DelegateCommand(ShowTheatre);
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectBudgetHolderCommand = new DelegateCommand(ShowBudgetHolder);
            _selectLevel1Command = new DelegateCommand(ShowLevel1);
            _selectLevel2Command = new DelegateCommand(ShowLevel2);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);
            _selectCostCentreCommand = new DelegateCommand(ShowCostCentre);
            // The request is created once and kept for the object's lifetime, so the view's
            // binding to SelectedItemRequest stays valid.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region Commands

        public ICommand SelectTheatreCommand
        {
            get { return _selectTheatreCommand; }
        }

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public ICommand SelectBudgetHolderCommand
        {
            get { return _selectBudgetHolderCommand; }
        }

        public ICommand SelectLevel1Command
        {
            get { return _selectLevel1Command; }
        }

        public ICommand SelectLevel2Command
        {
            get { return _selectLevel2Command; }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public ICommand SelectCategoryCommand
        {
            get { return _selectCategoryCommand; }
        }

        public ICommand SelectCostCentreCommand
        {
            get { return _selectCostCentreCommand; }
        }
        #endregion

        #region Binding Properties

        /// <summary>
        /// A fixed caption for the filter view. It never changes, so no change notification is
        /// raised for it.
        /// </summary>
        public string Title
        {
            get { return "Returns By Location Summary Totals Report Filter"; }
        }

        /// <summary>
        /// DateFrom and DateTo have no backing field; they read and write Filter directly.
        /// Notification is raised only when the value really changes, so setting the same value
        /// again leaves the view untouched.
        /// </summary>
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
        /// The setter keeps the DateTime for the time picker and also stores its converted TimeSpan
        /// in Filter.TimeFrom. Once the value has gone through this setter, the two forms stay in
        /// step.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // Filter carries only the TimeSpan, so this conversion is what puts the picked
                    // time into the report criteria.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        /// <summary>
        /// Mirrors TimeFrom: the picker value goes into _timeTo, and its TimeSpan form goes into
        /// Filter.TimeTo.
        /// </summary>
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
        #endregion

        #region Request Properties

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }
        #endregion

        /// <summary>
        /// Wraps the list in a Confirmation and raises the shared request. The callback casts
        /// Content back to the list type, so the dialog must return a
        /// List&lt;SelectedItemViewModel&gt; in Content.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation()
            {
                Title = title,
                Content = content
            },
                (confirmation) =>
                {
                    // A cancelled dialog leaves Filter unchanged. Because every Show call builds
                    // fresh item objects, ticks made before cancelling are lost.
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // There is no default branch, so a value not listed here drops the response without
            // changing Filter.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    {
                        UpdateTransferPointFilter(response);
                        break;
                    }
                case MultiSelectEnum.Theatre:
                    {
                        UpdateTheatreFilter(response);
                        break;
                    }
                case MultiSelectEnum.BudgetHolder:
                    {
                        UpdateBudgetHolderFilter(response);
                        break;
                    }
                case MultiSelectEnum.Level1:
                    {
                        UpdateLevel1Filter(response);
                        break;
                    }
                case MultiSelectEnum.Level2:
                    {
                        UpdateLevel2Filter(response);
                        break;
                    }
                case MultiSelectEnum.ProcessingSite:
                    {
                        UpdateProcessingSiteFilter(response);
                        break;
                    }
                case MultiSelectEnum.Category:
                    {
                        UpdateCategoryFilter(response);
                        break;
                    }
                case MultiSelectEnum.CostCentre:
                    {
                        UpdateCostCentreFilter(response);
                        break;
                    }
            }
        }

        /// <summary>
        /// With reset true, every list is cleared except the processing sites, which are set back
        /// to the single default site location id. With reset false, any list that exists but is
        /// empty becomes null, and non-empty lists are left as they are.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
                return;

            if (reset)
            {
                Filter.TheatreIds = null;
                Filter.TransferPointIds = null;
                Filter.BudgetHolderIds = null;
                Filter.Level1Ids = null;
                Filter.Level2Ids = null;
                // A fresh list is created rather than reusing the old one, so no earlier
                // processing-site ids remain alongside the default one.
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.CategoryIds = null;
                Filter.CostCentreIds = null;
            }
            else
            {
                // Confirming a dialog with nothing ticked leaves an empty list. For example,
                // TheatreIds holding zero ids is turned into null here, so the search sends null
                // and never an empty list.
                if ((Filter.TheatreIds != null) && (Filter.TheatreIds.Count == 0))
                    Filter.TheatreIds = null;
                if ((Filter.TransferPointIds != null) && (Filter.TransferPointIds.Count == 0))
                    Filter.TransferPointIds = null;
                if ((Filter.BudgetHolderIds != null) && (Filter.BudgetHolderIds.Count == 0))
                    Filter.BudgetHolderIds = null;
                if ((Filter.Level1Ids != null) && (Filter.Level1Ids.Count == 0))
                    Filter.Level1Ids = null;
                if ((Filter.Level2Ids != null) && (Filter.Level2Ids.Count == 0))
                    Filter.Level2Ids = null;
                if ((Filter.ProcessingSiteIds != null) && (Filter.ProcessingSiteIds.Count == 0))
                    Filter.ProcessingSiteIds = null;
                if ((Filter.CategoryIds != null) && (Filter.CategoryIds.Count == 0))
                    Filter.CategoryIds = null;
                if ((Filter.CostCentreIds != null) && (Filter.CostCentreIds.Count == 0))
                    Filter.CostCentreIds = null;
            }
        }

        /// <summary>
        /// The fieldId strings match the Filter property names. Each case nulls one list and
        /// refreshes its Is...Selected flag so the view can update its state. An unknown id does
        /// nothing.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "TheatreIds":
                    {
                        Filter.TheatreIds = null;
                        RaisePropertyChanged(() => IsTheatreSelected);
                        break;
                    }
                case "TransferPointIds":
                    {
                        Filter.TransferPointIds = null;
                        RaisePropertyChanged(() => IsTransferPointSelected);
                        break;
                    }
                case "BudgetHolderIds":
                    {
                        Filter.BudgetHolderIds = null;
                        RaisePropertyChanged(() => IsBudgetHolderSelected);
                        break;
                    }
                case "Level1Ids":
                    {
                        Filter.Level1Ids = null;
                        RaisePropertyChanged(() => IsLevel1Selected);
                        break;
                    }
                case "Level2Ids":
                    {
                        Filter.Level2Ids = null;
                        RaisePropertyChanged(() => IsLevel2Selected);
                        break;
                    }
                case "ProcessingSiteIds":
                    {
                        Filter.ProcessingSiteIds = null;
                        RaisePropertyChanged(() => IsProcessingSiteSelected);
                        break;
                    }
                case "CategoryIds":
                    {
                        Filter.CategoryIds = null;
                        RaisePropertyChanged(() => IsCategorySelected);
                        break;
                    }
                case "CostCentreIds":
                    {
                        Filter.CostCentreIds = null;
                        RaisePropertyChanged(() => IsCostCentreSelected);
                        break;
                    }
            }
        }

        #region Filter

        /// <summary>
        /// The loops read the theatre list directly, so no dialog opens until InitViewData has
        /// filled it.
        /// </summary>
        private void ShowTheatre()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_theatreList == null)
            {
                return;
            }
            // The list kind is recorded before the dialog opens so that the shared confirmation
            // handler can route the answer to TheatreIds.
            _selectedItemEnum = MultiSelectEnum.Theatre;
            var content = new List<SelectedItemViewModel>();

            // With inactive items shown, the whole list is offered. Otherwise only active theatres
            // are offered, plus any inactive theatre that is already chosen.
            if(IsShowInactive)
            {
                foreach (var item in _theatreList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _theatreList)
                {
                    // Keeping inactive items that are already in the filter lets the user see and
                    // untick them. For example, with A active, B inactive and in TheatreIds, and C
                    // inactive and not chosen, the dialog offers A and B.
                    if (item.IsActive || ((Filter != null) && (Filter.TheatreIds != null) && Filter.TheatreIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel((item)));
                    }
                }
            }

            // The theatres already chosen start ticked. In the example above, B opens ticked and A
            // opens unticked. Ids in TheatreIds that match no offered item are ignored.
            if ((Filter != null) && (Filter.TheatreIds != null))
            {
                foreach (var item in content.Where(x => Filter.TheatreIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Theatre");
        }

        /// <summary>
        /// The confirmed list replaces TheatreIds completely rather than being merged with it, so
        /// anything unticked in the dialog is removed. A null response leaves the filter unchanged.
        /// </summary>
        private void UpdateTheatreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Ids keep the order in which the dialog listed them. Confirming with nothing
                // ticked gives an empty list, which Search later turns into null.
                Filter.TheatreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTheatreSelected);
            }
        }

        /// <summary>
        /// True only when TheatreIds exists and holds at least one id. Both null and empty count as
        /// no selection. It reads Filter without a null check.
        /// </summary>
        public bool IsTheatreSelected
        {
            get { return (Filter.TheatreIds != null) && (Filter.TheatreIds.Count > 0); }
        }

        /// <summary>
        /// Follows the same steps as ShowTheatre for transfer points: it offers active items plus
        /// inactive ones already chosen, ticks the current ids and raises the dialog.
        /// </summary>
        private void ShowTransferPoint()
        {
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            var content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _transferPointList)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.TransferPointIds != null) && Filter.TransferPointIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel((item)));
                    }
                }
            }

            if ((Filter != null) && (Filter.TransferPointIds != null))
            {
                foreach (var item in content.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces TransferPointIds with the ticked ids and refreshes IsTransferPointSelected. A
        /// null response changes nothing.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty TransferPointIds.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get { return (Filter.TransferPointIds != null) && (Filter.TransferPointIds.Count > 0); }
        }

        /// <summary>
        /// Budget holders come from LookupHeaderDTO items. They are offered in the order the
        /// service returned them, because InitViewData does not sort this list.
        /// </summary>
        private void ShowBudgetHolder()
        {
            if (_budgetHolderList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.BudgetHolder;
            var content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _budgetHolderList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _budgetHolderList)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.BudgetHolderIds != null) && Filter.BudgetHolderIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel((item)));
                    }
                }
            }

            if ((Filter != null) && (Filter.BudgetHolderIds != null))
            {
                foreach (var item in content.Where(x => Filter.BudgetHolderIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Budget Holder");
        }

        /// <summary>
        /// Replaces BudgetHolderIds with the ticked ids. An empty result is kept until Search nulls
        /// it.
        /// </summary>
        private void UpdateBudgetHolderFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.BudgetHolderIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsBudgetHolderSelected);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty BudgetHolderIds.
        /// </summary>
        public bool IsBudgetHolderSelected
        {
            get { return (Filter.BudgetHolderIds != null) && (Filter.BudgetHolderIds.Count > 0); }
        }

        /// <summary>
        /// Level 1 items are offered unsorted in service order. Inactive items are hidden unless
        /// they are already in Level1Ids or IsShowInactive is set.
        /// </summary>
        private void ShowLevel1()
        {
            if (_level1List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level1;
            var content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _level1List)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _level1List)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.Level1Ids != null) && Filter.Level1Ids.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel((item)));
                    }
                }
            }

            if ((Filter != null) && (Filter.Level1Ids != null))
            {
                foreach (var item in content.Where(x => Filter.Level1Ids.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Level 1");
        }

        /// <summary>
        /// Replaces Level1Ids with the ticked ids and refreshes IsLevel1Selected.
        /// </summary>
        private void UpdateLevel1Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.Level1Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel1Selected);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty Level1Ids.
        /// </summary>
        public bool IsLevel1Selected
        {
            get { return (Filter.Level1Ids != null) && (Filter.Level1Ids.Count > 0); }
        }

        /// <summary>
        /// Follows the same steps as ShowLevel1, over _level2List and Level2Ids.
        /// </summary>
        private void ShowLevel2()
        {
            if (_level2List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level2;
            var content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _level2List)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _level2List)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.Level2Ids != null) && Filter.Level2Ids.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel((item)));
                    }
                }
            }

            if ((Filter != null) && (Filter.Level2Ids != null))
            {
                foreach (var item in content.Where(x => Filter.Level2Ids.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Level 2");
        }

        /// <summary>
        /// Replaces Level2Ids with the ticked ids and refreshes IsLevel2Selected.
        /// </summary>
        private void UpdateLevel2Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.Level2Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel2Selected);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty Level2Ids.
        /// </summary>
        public bool IsLevel2Selected
        {
            get { return (Filter.Level2Ids != null) && (Filter.Level2Ids.Count > 0); }
        }

        /// <summary>
        /// Processing sites arrive sorted by Description. Because CreateDefaultFilter seeds the
        /// default site location id, that site normally opens ticked.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            var content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    // The default site stays in the dialog even when it is inactive, because it is
                    // already in ProcessingSiteIds.
                    if (item.IsActive || ((Filter != null) && (Filter.ProcessingSiteIds != null) && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel((item)));
                    }
                }
            }

            if ((Filter != null) && (Filter.ProcessingSiteIds != null))
            {
                foreach (var item in content.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Processing Site");
        }

        /// <summary>
        /// Replaces ProcessingSiteIds, including the default site id, with only the ticked ids.
        /// Unticking everything gives an empty list, which Search turns into null.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty ProcessingSiteIds. It is also raised by
        /// CreateDefaultFilter after the default site is added.
        /// </summary>
        public bool IsProcessingSiteSelected
        {
            get { return (Filter.ProcessingSiteIds != null) && (Filter.ProcessingSiteIds.Count > 0); }
        }

        /// <summary>
        /// Pack categories are offered unsorted in service order. Otherwise this follows the same
        /// steps as the other Show methods, over _categoryList and CategoryIds.
        /// </summary>
        private void ShowCategory()
        {
            if (_categoryList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Category;
            var content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _categoryList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _categoryList)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.CategoryIds != null) && Filter.CategoryIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel((item)));
                    }
                }
            }

            if ((Filter != null) && (Filter.CategoryIds != null))
            {
                foreach (var item in content.Where(x => Filter.CategoryIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Category");
        }

        /// <summary>
        /// Replaces CategoryIds with the ticked ids and refreshes IsCategorySelected.
        /// </summary>
        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CategoryIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty CategoryIds.
        /// </summary>
        public bool IsCategorySelected
        {
            get { return (Filter.CategoryIds != null) && (Filter.CategoryIds.Count > 0); }
        }

        /// <summary>
        /// Cost centres are offered unsorted in service order, with inactive ones hidden unless
        /// already chosen or IsShowInactive is set.
        /// </summary>
        private void ShowCostCentre()
        {
            if (_costCentreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.CostCentre;
            var content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _costCentreList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _costCentreList)
                {
                    if (item.IsActive || ((Filter != null) && (Filter.CostCentreIds != null) && Filter.CostCentreIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel((item)));
                    }
                }
            }

            if ((Filter != null) && (Filter.CostCentreIds != null))
            {
                foreach (var item in content.Where(x => Filter.CostCentreIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Cost Centre");
        }

        /// <summary>
        /// Replaces CostCentreIds with the ticked ids and refreshes IsCostCentreSelected.
        /// </summary>
        private void UpdateCostCentreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CostCentreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCostCentreSelected);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty CostCentreIds.
        /// </summary>
        public bool IsCostCentreSelected
        {
            get { return (Filter.CostCentreIds != null) && (Filter.CostCentreIds.Count > 0); }
        }
        #endregion

        #region Report View

        /// <summary>
        /// The base setup runs first so that Filter is available to the time conversions below. The
        /// lookup calls only start the requests, so the lists may still be null when this method
        /// returns.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            // The stored TimeSpan is turned back into a DateTime and passed through the TimeFrom
            // setter. That setter refreshes _timeFrom and raises notification for the picker.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (DateTime? value) => { TimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (DateTime? value) => { TimeTo = value; });
            // Each callback copies the returned items into a new list, so the dialogs enumerate
            // their own List and not the sequence the service passed in.
            _dataService.GetAllCostCentres((list) => { _costCentreList = new List<LookupHeaderDTO>(list); }, true);
            _dataService.GetAllLevel1s((list) => { _level1List = new List<LookupHeaderDTO>(list); }, true);
            _dataService.GetAllLevel2s((list) => { _level2List = new List<LookupHeaderDTO>(list); }, true);
            _dataService.GetAllBudgetHolders((list) => { _budgetHolderList = new List<LookupHeaderDTO>(list); }, true);
            // Processing sites, transfer points and theatres are sorted by Description before
            // being stored. The other five lists keep the service order.
            _dataService.GetAllProcessingSiteLocations((list) => { _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)); }, true);
            _dataService.GetAllTransferPoints((list) => { _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)); }, true);
            _dataService.GetAllPackCategories((list) => { _categoryList = new List<LookupHeaderDTO>(list); }, true);
            _dataService.GetAllTheatres((list) => { _theatreList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)); }, true);
        }

        /// <summary>
        /// Empty id lists are collapsed to null before the base search runs, so only lists with at
        /// least one id reach the search as a list.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The callback clears both times through their setters, so Filter.TimeFrom and
        /// Filter.TimeTo are cleared too. It also sets the date start to today before passing the
        /// filter on.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportWashAreaReturnsByLocationTotalFilterDTO> callback)
        {
            // The default filter gets DateFrom set to the start of today and both times cleared
            // before it is handed back to the caller's callback.
            base.CreateDefaultFilter((filter) =>
            {
                TimeFrom = null;
                TimeTo = null;
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // These steps run after base.CreateDefaultFilter returns. They set Filter's processing
            // sites to the single default site location id and refresh IsProcessingSiteSelected.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            // The saved-filter state is reset last, after the default processing site is in place.
            ResetSavedFilter();
        }

        /// <summary>
        /// This value selects which stored filter settings belong to this report.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.WashAreaReturnsByLocationTotalFilter;
        }

        /// <summary>
        /// Dates are cleared so a saved filter carries no dates. The times are stored as ticks
        /// through the base helper before the base save steps run.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.DateFrom = null;
            Filter.DateTo = null;
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// The current dates are kept in the time backing fields before the load replaces the
        /// filter values. UpdateFilterSettingsAfterLoad reads them back.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Puts the pre-load dates back first. It then turns the loaded ticks into TimeSpans and
        /// the TimeSpans into DateTimes. Assigning TimeFrom and TimeTo replaces the stashed dates
        /// in _timeFrom and _timeTo with real times.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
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
        /// Has one value per pick list and is used only to route dialog answers in
        /// HandleMultiSelectResponse.
        /// </summary>
        private enum MultiSelectEnum
        {
            Theatre,
            TransferPoint,
            BudgetHolder,
            Level1,
            Level2,
            ProcessingSite,
            Category,
            CostCentre
        }
    }
}

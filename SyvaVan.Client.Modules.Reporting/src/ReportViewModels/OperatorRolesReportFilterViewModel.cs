/*
 * Provides the filter popup for the operator roles report, where the user narrows the report to
 * chosen roles and operators through one shared multi-select dialog. InitViewData loads both
 * lookup lists asynchronously. ShowRole and ShowOperator turn a list into check rows, pre-ticking
 * ids already in Filter, and raise a single InteractionRequest. When the user confirms,
 * _selectedItemEnum routes the result to the matching Update method. That method writes the ticked
 * ids back to Filter and raises IsRoleSelected or IsOperatorSelected. Before each search, empty id
 * lists are set to null.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using Infrastructure.Events;
    using Infrastructure.Services;
    using Infrastructure.ViewModels;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Report;

    [Export(typeof(IOperatorRolesReportFilterViewModel))]
    public sealed class OperatorRolesReportFilterViewModel : ReportFilterSearchViewModel<ReportOperatorRoleFilterDTO>, IOperatorRolesReportFilterViewModel
    {
        /// <summary>
        /// Lookup source for roles and operators; it is used only in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectRoleCommand;
        /// <summary>
        /// Set by ShowRole or ShowOperator just before the dialog opens, so the shared response
        /// handler knows which filter list to update.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Both lists stay null until their lookup callbacks in InitViewData fire;
        /// ShowOperatorEnabled and ShowRole test for that null.
        /// </summary>
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _roleList; 

        [ImportingConstructor]
        public OperatorRolesReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            // Operator selection stays disabled until the operator lookup has loaded; role
            // selection has no such guard, but ShowRole opens no dialog until _roleList has
            // arrived.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectRoleCommand = new DelegateCommand(ShowRole);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        public ICommand SelectOperatorCommand { get { return _selectOperatorCommand; } }
        public ICommand SelectRoleCommand { get { return _selectRoleCommand; } }

        public string Title { get { return "Operator Roles Report Filter"; } }
        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The callback runs when the dialog closes; an unconfirmed dialog leaves the filter as
            // it was.
            _selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            }, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Role:
                    UpdateRoleFilter(response);
                    break;
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset true both id lists are cleared. Otherwise only lists that exist but are empty
        /// become null, so each list ends up null or holding at least one id. Does nothing while
        /// Filter is null; Search calls it with false.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
            {
                return;
            }

            if (reset)
            {
                Filter.RoleIds = null;
                Filter.OperatorIds = null;
            }
            else
            {
                if (Filter.RoleIds != null && Filter.RoleIds.Count == 0)
                {
                    Filter.RoleIds = null;
                }
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }
            }
        }

        /// <summary>
        /// fieldId names the Filter property to clear, and any other value is ignored. The matching
        /// IsRoleSelected or IsOperatorSelected change is raised so bound views refresh.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch(fieldId)
            {
                case "RoleIds":
                    Filter.RoleIds = null;
                    RaisePropertyChanged(() => IsRoleSelected);
                    break;
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
            }
        }

        private void ShowRole()
        {
            // The list arrives asynchronously from InitViewData; until then no dialog is opened.
            if (_roleList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Role;

            List<SelectedItemViewModel> data = new List<SelectedItemViewModel>();

            // With inactive items shown, every role is listed. Otherwise only active roles are
            // listed, plus inactive roles already in Filter.RoleIds, so an earlier choice stays
            // visible and can be unticked. Example: active Admin and inactive Clerk, with Clerk's
            // id in RoleIds, gives both rows.
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _roleList)
                {
                    data.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _roleList)
                {
                    if ((item.IsActive) || (Filter != null && Filter.RoleIds != null && Filter.RoleIds.Contains(item.Id)))
                    {
                        data.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            // Pre-ticks the rows whose id is already in the filter.
            if (Filter != null && Filter.RoleIds != null)
            {
                foreach (SelectedItemViewModel x in data.Where(x => Filter.RoleIds.Contains(x.Id)))
                {
                    x.IsSelected = true;
                }
            }

            ShowMultiSelect(data, "Select Role");
        }

        private void UpdateRoleFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Unticking every row gives an empty list, not null. IsRoleSelected then reads
                // false, and Search later turns the list into null.
                Filter.RoleIds = response.Where(x => x.IsSelected == true)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsRoleSelected);
            }
        }

        /// <summary>
        /// True only for a non-null list holding at least one id.
        /// </summary>
        public bool IsRoleSelected
        {
            get { return Filter.RoleIds != null && Filter.RoleIds.Count > 0; }
        }

        /// <summary>
        /// CanExecute for the operator command; it is re-checked when the operator lookup arrives.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// There is no null check on _operatorList here because the command cannot run until
        /// ShowOperatorEnabled returns true. Rows are built and pre-ticked the same way ShowRole
        /// builds them.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;

            List<SelectedItemViewModel>         data = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    data.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    if ((item.IsActive) || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
                    {
                        data.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (SelectedItemViewModel x in data.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    x.IsSelected = true;
                }
            }

            ShowMultiSelect(data, "Select Operator");
        }

        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // As with roles, confirming with nothing ticked stores an empty list.
                Filter.OperatorIds = response.Where(x => x.IsSelected == true)
                    .Select(x => x.Id)
                    .ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }

        /// <summary>
        /// The callback is passed through unchanged, and ResetSavedFilter runs once
        /// base.CreateDefaultFilter returns.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportOperatorRoleFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                callback.Invoke(filter);
            });

            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.OperatorRolesReportFilter;
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // Both lookups are sorted by Description before being stored, which sets the row order
            // in the dialogs.
            _dataService.GetAllRoles((list) =>
            {
                _roleList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
            _dataService.GetAllOperators((list) =>
            {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // Enables the operator button now that ShowOperatorEnabled returns true; role
                // selection relies on ShowRole's own null check instead.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        protected override void Search()
        {
            // Sets empty id lists to null before the base class runs the search.
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// Records which of the two dialogs is open.
        /// </summary>
        private enum MultiSelectEnum
        {
            Role = 0,
            Operator = 1,
        }
    }
}

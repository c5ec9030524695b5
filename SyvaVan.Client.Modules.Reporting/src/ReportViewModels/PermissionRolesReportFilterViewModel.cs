/*
 * Edits the filter for the permission roles report. InitViewData loads the role and permission
 * lookup lists asynchronously, and until they arrive the two select commands do nothing. The role
 * command shows a flat multi-select dialog. The permission command shows a two-level tree grouped
 * by the text before the first '-' in each description. _selectedItemEnum records which dialog was
 * opened, so the confirmed result is routed to the right update method, which writes
 * Filter.RoleIds or Filter.PermissionIds and raises the matching IsSelected property. Before
 * searching, empty id lists are turned into null.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Collections.Generic;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using System.Linq;

using System.Collections.ObjectModel;
using SyvaVan.Common.Enums;  

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IPermissionRolesReportFilterViewModel))]
    public sealed class PermissionRolesReportFilterViewModel : ReportFilterSearchViewModel<ReportPermissionRoleFilterDTO>, IPermissionRolesReportFilterViewModel
    {
        #region Fields
        private readonly ILookupsDataService _dataService;
         
        private DelegateCommand _selectPermissionCommand;
        private DelegateCommand _selectRoleCommand;

        /// <summary>
        /// MultiSelectEnum is a private enum which must be selected to determine which
        /// multiselect operation we are currently completing.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// This request carries the flat role list dialog; the permission tree uses
        /// _treeViewRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        private InteractionRequest<Confirmation> _treeViewRequest;
      
        #region Item Lists
        /// <summary>
        /// Both lists stay null until their InitViewData callbacks run, and are sorted by
        /// Description when stored.
        /// </summary>
        private IList<ForeignKeyItem> _permissionList; 
        private IList<ForeignKeyItem> _roleList; 
        #endregion
        #endregion

        #region Constructors
        [ImportingConstructor]
        public PermissionRolesReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;


            _selectPermissionCommand = new DelegateCommand(ShowPermissionTree);
            _selectRoleCommand = new DelegateCommand(ShowRole);

 
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _treeViewRequest = new InteractionRequest<Confirmation>();

        }
        #endregion

        #region ICommands
        public ICommand SelectPermissionCommand
        {
            get
            {
                return _selectPermissionCommand;
            }
        }

        public ICommand SelectRoleCommand
        {
            get
            {
                return _selectRoleCommand;
            }
        }

        #endregion

        public string Title
        {
            get
            {
                return "Permission Roles Report Filter";
            }
        }

        #region Multiselect
        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        /// <summary>
        /// The dialog edits the IsSelected flags on the passed items in place, and on confirm the
        /// returned list is handed on; a cancelled dialog leaves the filter untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    this.HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            }); 
        }

        /// <summary>
        /// Only the role case is routed here, because permission selections come back through
        /// HandleTreeViewResponse.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Role:
                    UpdateRoleFilter(response);
                    break;
            }
        }

        /// <summary>
        /// Empty lists are normalised to null so the filter holds "no selection" in a single form;
        /// with reset set, both lists are cleared whatever they hold.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
            {
                return;
            }

            if (reset)
            {
                // User is resetting.  Just empty the lists.
                Filter.RoleIds = null;
                Filter.PermissionIds = null; 
                return;
            }

            if (Filter.RoleIds != null && Filter.RoleIds.Count == 0)
            {
                Filter.RoleIds = null;
            }

            if (Filter.PermissionIds != null && Filter.PermissionIds.Count == 0)
            {
                Filter.PermissionIds = null;
            }

        }

        /// <summary>
        /// The fieldId strings match the filter property names; any other value leaves the filter
        /// unchanged.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "RoleIds":
                    Filter.RoleIds = null;
                    RaisePropertyChanged(() => this.IsRoleSelected);
                    break;
                case "PermissionIds":
                    Filter.PermissionIds = null;
                    RaisePropertyChanged(() => this.IsPermissionSelected);
                    break;
            }
        }

        public IInteractionRequest TreeViewRequest
        {
            get
            {
                return _treeViewRequest;
            }
        }

        private void ShowTreeView(List<SelectedItemTreeViewModel> content, string title)
        {
            _treeViewRequest.Raise(new Confirmation { Title = title, Content = content }, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    this.HandleTreeViewResponse((List<SelectedItemTreeViewModel>)confirmation.Content);
                }
            });
        }

        private void HandleTreeViewResponse(List<SelectedItemTreeViewModel> response)
        {
            if (_selectedItemEnum == MultiSelectEnum.Permission)
            {
                UpdatePermissionTreeFilter(response);
            }
        }

        /// <summary>
        /// Inactive roles are hidden unless IsShowInactive is set, but an inactive role that is
        /// already in the filter stays listed so its selection can still be seen and removed.
        /// </summary>
        private void ShowRole()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_roleList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Role;
            var items = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                // Get all items.
                foreach (var item in _roleList)
                {
                    items.Add(new SelectedItemViewModel(item));

                }
            }
            else
            {
                // Get active or selected inactives.
                foreach (var item in _roleList)
                {
                    if (item.IsActive || (Filter != null && Filter.RoleIds != null && Filter.RoleIds.Contains(item.Id)))
                    {
                        items.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Pre-ticks every listed role whose Id is already in the filter, so the dialog opens
            // showing the current selection.
            if (Filter != null && Filter.RoleIds != null)
                {
                    foreach (var item in items.Where(x => Filter.RoleIds.Contains(x.Id)))
                    {
                        item.IsSelected = true;
                    }
                }

            this.ShowMultiSelect(items, "Select Role");
        }

        /// <summary>
        /// The role list is rebuilt only from the ticked items, so a confirmed dialog with nothing
        /// ticked leaves an empty list rather than null.
        /// </summary>
        private void UpdateRoleFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.RoleIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList<Guid>();
                RaisePropertyChanged(() => IsRoleSelected);
            }
        }

        #region Public Properties
        public bool IsRoleSelected
        {
            get
            {
                return Filter.RoleIds != null && Filter.RoleIds.Count > 0;
            }
        }
        #endregion

        /// <summary>
        /// For example, with descriptions "Admin-Edit", "Reports" and "Reports-View", the groups
        /// are "Admin" and "Reports". "Admin-Edit" becomes a child of "Admin", and "Reports-View" a
        /// child of "Reports". "Reports" has no '-', so it gives its own Id to the "Reports" group,
        /// while "Admin" keeps a null Id.
        /// </summary>
        private void ShowPermissionTree()
        {
            if (_permissionList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Permission;
            // Groups are created first from the distinct prefixes, so every child found in the
            // next loop already has a parent to attach to.
            var response = new ObservableCollection<SelectedItemTreeViewModel>();

            // Add Distinct Parent items 
            foreach (var item in ((_permissionList).Select(p => p.Description.Split('-')[0].ToString())).Distinct().ToList())
            {
                var permissionItem = new SelectedItemTreeViewModel();
                permissionItem.Description = item;
                permissionItem.Children = new List<SelectedItemTreeViewModel>();
                response.Add(permissionItem);
            }

            foreach (var item in _permissionList.OrderBy(x => x.Description))
            {


                // A description such as "A-B-C" splits into three parts; it is filed under "A" and
                // keeps its full text as the child's description.
                string[] currentPermissionArray = item.Description.Split('-');

                if (currentPermissionArray.Length > 1)
                {
                    // This is a child item!
                    var permissionItem = new SelectedItemTreeViewModel();
                    permissionItem.Description = item.Description;
                    permissionItem.Id = item.Id;

                    // Add this item to its parent
                    ((response).First(x => x.Description == currentPermissionArray[0])).Children.Add(permissionItem);
                }
                else
                {
                    // This is the parent!
                    ((response).First(x => x.Description == currentPermissionArray[0])).Id = item.Id;
                }
            }

            // Children always carry the Id of their source item, so reading Id.Value on them is
            // safe here, whereas group Ids may be null.
            if (Filter != null && Filter.PermissionIds != null)
            {
                foreach (var item in response)
                {
                    if (item.Id.HasValue)
                    {
                        if (Filter.PermissionIds.Contains(item.Id.Value))
                        {
                            item.IsSelected = true;
                        }
                    }

                    foreach (var childItem in item.Children.Where(x => Filter.PermissionIds.Contains(x.Id.Value)))
                    {
                        childItem.IsSelected = true;
                    }

                    // A group with children shows as ticked whenever all of its children are ticked,
                    // even if the group's own Id is not in the filter.
                    if (item.Children.Count() > 0 && item.Children.Count() == item.Children.Where(x => x.IsSelected).Count())
                    {
                        // For example, a "Reports" group with one child whose Id is in the filter
                        // opens ticked even if the group's own Id is not.
                        item.IsSelected = true;
                    }
                }
            }

            ShowTreeView(response.ToList(), "Select Permissions");
        }

        /// <summary>
        /// The permission list is rebuilt from scratch: each ticked child adds its Id, and a ticked
        /// group adds its own Id only when it has one. This includes a group ticked only because
        /// all its children were.
        /// </summary>
        private void UpdatePermissionTreeFilter(List<SelectedItemTreeViewModel> response)
        {
            if (response != null)
            {
                Filter.PermissionIds = new List<Guid>();
                foreach (var item in response)
                {
                    foreach (var childItem in item.Children)
                    {
                        if (childItem.IsSelected)
                        {
                            Filter.PermissionIds.Add(childItem.Id.Value);
                        }
                    }

                    if (item.Id.HasValue && item.IsSelected)
                    {
                        Filter.PermissionIds.Add(item.Id.Value);
                    }
                }
                RaisePropertyChanged(() => this.IsPermissionSelected);
            }

        }

        #region Public Properties
        public bool IsPermissionSelected
        {
            get
            {
                return Filter.PermissionIds != null && Filter.PermissionIds.Count > 0;
            }
        }

        #endregion
        #endregion


 

        protected override void CreateDefaultFilter(Action<ReportPermissionRoleFilterDTO> callback)
        {
            base.CreateDefaultFilter(delegate(ReportPermissionRoleFilterDTO filter)
            {
                callback(filter);
            });

            // The saved filter is reset after the base default is created, so the new default is
            // not overlaid by a previously saved selection.
            this.ResetSavedFilter(); 
        }


        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.PermissionRolesReport;
        }

        /// <summary>
        /// Both lookups complete in callbacks; the stored copies are new lists, so later changes to
        /// the incoming lists do not reach the dialogs.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData(); 
            
            this._dataService.GetAllRoles(list => 
            {
                _roleList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            this._dataService.GetAvailablePermissions(list =>
            {
                // Grab Master List
                _permissionList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }); 
        }
 
        protected override void Search()
        {
            // Empty role or permission lists become null before the base search runs, so "nothing
            // selected" is sent the same way as "never selected".
            ResetMultiSiteLists(false); 
 

            base.Search();
        }
 
        /// <summary>
        /// This records which dialog is open, so a confirmed response is applied to the right
        /// filter list.
        /// </summary>
        private enum MultiSelectEnum
        {
            Role,
            Permission 
        }
    }
}

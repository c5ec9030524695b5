/*
 * Backs the add/edit screen for a pack section group, whose model holds a list of selected group
 * Guids. When the view initialises, the available groups are fetched asynchronously, sorted by
 * SortOrder and wrapped as selectable rows in GroupList, and rows whose Id already appears in the
 * model are ticked. For editing, the model is loaded by id through a request. On save, the ticked
 * rows are written back into the model's Guid list before the save request goes out. CanSave and
 * ClearSelected both check the pack section group add/edit permission.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.Services;

using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

using Microsoft.Practices.Prism.ViewModel;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{

    [Export(typeof(IPackSectionGroupAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackSectionGroupAddEditViewModel : AddEditRecordViewModel<PackSectionGroupDTO>, IPackSectionGroupAddEditViewModel
    {
        /* Services */
        IInventoryManagementDataService _dataService;

        /* Private Fields */
        private ObservableCollection<PackGroupSelectViewModel> _groupList;
        private DelegateCommand _clearSelectedCommand;

        [ImportingConstructor]
        public PackSectionGroupAddEditViewModel(IInventoryManagementDataService dataService)
        {
            this._dataService = dataService;
            this._groupList = new ObservableCollection<PackGroupSelectViewModel>();
            // The command is built without a can-execute delegate, so the permission check happens
            // inside ClearSelected instead.
            this._clearSelectedCommand = new DelegateCommand(ClearSelected);
        }

        /* Commands */
        public ICommand ClearSelectedCommand { get { return _clearSelectedCommand; } }

        // Group List
        public ObservableCollection<PackGroupSelectViewModel> GroupList
        {
            get
            {
                return _groupList;
            }

            set
            {
                // Only a different collection instance raises the notification. GetAvailableGroups
                // changes the existing collection in place, so the UI learns of those changes
                // through the collection's own change events.
                if (_groupList != value)
                {
                    _groupList = value;
                    RaisePropertyChanged<ObservableCollection<PackGroupSelectViewModel>>(() => GroupList);
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows with every item unticked, then re-applies the model's selection. For
        /// example, groups A, B and C with Model.PackSectionGroups holding B's Id produce three
        /// rows, and only B is ticked. This runs only when the group list arrives; replacing Model
        /// later does not re-tick the rows.
        /// </summary>
        private void GetAvailableGroups(IList<LookupHeaderDTO> groups)
        {
            // Clear any old sections
            _groupList.Clear();

            foreach(var group in groups)
            {
                PackGroupSelectViewModel item = new PackGroupSelectViewModel(group, false);
                _groupList.Add(item);
            }

            SetExistingSelectedGroups();
        }

        private void SetExistingSelectedGroups()
        {
            // Model Ids with no matching row are ignored, and ticking the same row twice is
            // harmless.
            if (Model.PackSectionGroups.Count > 0 && _groupList.Count > 0)
            {
                foreach (var groupId in Model.PackSectionGroups)
                {
                    foreach(PackGroupSelectViewModel selectGroup in _groupList)
                    {
                        if(groupId == selectGroup.Id)
                        {
                            selectGroup.IsSelected = true;
                            // The search stops at the first row with a matching Id, so if two rows
                            // share an Id, only the first is ticked.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Guid list is replaced entirely by the ticked rows, in GroupList order. If GroupList
        /// is empty, the model ends up with an empty selection.
        /// </summary>
        private void AddSelectedGroups()
        {
            // Clear any old sections
            Model.PackSectionGroups.Clear();
            if (_groupList.Count > 0)
            {
                foreach (PackGroupSelectViewModel selectGroup in _groupList)
                {
                    if(selectGroup.IsSelected)
                    {
                        Model.PackSectionGroups.Add(selectGroup.Id);
                    }
                }
            }
        }

        private void ClearSelected()
        {
            // Throws when the user lacks the save permission, so an unauthorised user cannot reset
            // the selection.
            if (!CanSave())
            {
                throw new InvalidOperationException();
            }

            foreach (PackGroupSelectViewModel selectGroup in _groupList)
            {
                selectGroup.IsSelected = false;
            }
        }
        /// <summary>
        /// Starting with an empty list means the Count and Clear calls on PackSectionGroups work
        /// for new records.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            this.Model = new PackSectionGroupDTO()
            {
                PackSectionGroups = new List<Guid>()
            };
        }

        /// <summary>
        /// The loaded entity replaces Model before the callback is invoked.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.DataService.DispatchRequest<GetPackSectionGroupRequest, PackSectionGroupResponse>(new GetPackSectionGroupRequest() { EntityId = id }, response =>
            {
                this.Model = response.Entity;
                callback();
            });
        }

        public override bool CanSave()
        {
            return this.AuthorizationService.HasPermission(this.GetSavePermission());
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.PACKING_SECTION_GROUP_ADDEDIT;
        }

        /// <summary>
        /// AddSelectedGroups must run first, because the request sends this.Model as it stands at
        /// that moment.
        /// </summary>
        protected override void DispatchSaveRequest(Action<PackSectionGroupDTO> onSaved)
        {
            // Set Selected
            AddSelectedGroups();

            this.DataService.DispatchRequest<SavePackSectionGroupRequest, PackSectionGroupResponse>(new SavePackSectionGroupRequest() { Entity = this.Model }, response =>
            {
                onSaved(response.Entity);
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            this.Title = "Item Section Group Selection";
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // OrderBy is stable, so groups with equal SortOrder keep the order returned by the
            // service. The sorted list is copied into a new collection before the rows are built.
            this.AddAsyncInitAction<IList<LookupHeaderDTO>>(_dataService.GetPackSectionGroups,
                                            list => this.GetAvailableGroups(new ObservableCollection<LookupHeaderDTO>(list.OrderBy(l => l.SortOrder))));

        }

        /// <summary>
        /// Wraps one lookup entry as a selectable row. Id and Description are copied once at
        /// construction, and only IsSelected can change afterwards.
        /// </summary>
        public sealed class PackGroupSelectViewModel : NotificationObject
        {
            private readonly Guid _iD;
            private readonly string _description;
            private bool _isSelected;
            private LookupHeaderDTO _model;

            public PackGroupSelectViewModel(LookupHeaderDTO model,
                                       bool isSelected)
            {
                _iD = model.Id;
                _description = model.Description;
                _isSelected = isSelected;

                _model = model;
            }

            public LookupHeaderDTO Model
            {
                get { return _model; }
            }

            public Guid Id
            {
                get { return _iD; }
            }

            public string Description
            {
                get { return _description; }
            }

            public bool IsSelected
            {
                get { return _isSelected; }
                set
                {
                    // Notifies only on a real change, so setting the same value raises no event.
                    if (_isSelected != value)
                    {
                        _isSelected = value;
                        RaisePropertyChanged(() => IsSelected);
                    }
                }
            }

            /// <summary>
            /// Equality, and GetHashCode with it, follows the wrapped LookupHeaderDTO and ignores
            /// IsSelected. Two rows that wrap equal DTOs compare equal even if one is ticked and
            /// the other is not.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as PackGroupSelectViewModel;
                return other != null && _model.Equals(other._model);
            }

            public override int GetHashCode()
            {
                return _model.GetHashCode();
            }


        }

    }
}

/*
 * Backs the add/edit popup for a theatre by wrapping a TheatreFullDTO held in the inherited Model.
 * Its bindable properties write straight through to Model and raise change notification only when
 * the value actually changes. Adding starts from a default model marked active, while editing
 * fetches the record by id and replaces Model before the supplied callback runs. Saving sends the
 * current Model and hands the returned entity to the base class's onSaved callback, and the
 * permission checked depends on IsEditing. InitViewData queues an async load of theatre groups
 * and, when editing, makes sure the model's current group appears in that list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using FluentValidation;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.TheatreManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation.Theatre;
using SyvaVan.Common.Validation.Theatre.CustomValidation;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    [Export(typeof(ITheatreAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreAddEditViewModel : AddEditRecordViewModel<TheatreFullDTO>, ITheatreAddEditViewModel
    {
        /// <summary>
        /// Used only for the group list lookup; the get and save requests go through the inherited
        /// DataService instead.
        /// </summary>
        private readonly ITheatreManagementDataService _theatreDataService;
        
        /// <summary>
        /// Backing store for the group picker; it stays null until the async init action below
        /// completes.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _theatreGroupList;
        
        [ImportingConstructor]
        public TheatreAddEditViewModel(ITheatreManagementDataService theatreDataService, ITheatreNameValidator theatreNameValidator)
        {
            _theatreDataService = theatreDataService;
            
            // The injected name validator is composed into a TheatreValidator and assigned to the
            // inherited Validator.
            Validator = new TheatreValidator(theatreNameValidator);
        }

        public string Name
        {
            get => Model.Name;
            set
            {
                // Comparing first means re-setting the same name raises no PropertyChanged event.
                if (Model.Name != value)
                {
                    Model.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public Guid TheatreGroupId
        {
            // Reads Model directly, so Model must already be set by CreateDefaultModel or the edit
            // load before a binding reads this.
            get => Model.TheatreGroupId;
            set
            {
                if (Model.TheatreGroupId != value)
                {
                    Model.TheatreGroupId = value;
                    RaisePropertyChanged(() => TheatreGroupId);
                }
            }
        }
        
        public ObservableCollection<ForeignKeyItem> TheatreGroupList
        {
            get => _theatreGroupList;
            set
            {
                // The comparison is by reference, so assigning a fresh collection always notifies
                // even when its items are identical.
                if (_theatreGroupList != value)
                {
                    _theatreGroupList = value;
                    RaisePropertyChanged(() => TheatreGroupList);
                }
            }
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Editing an existing theatre needs the save permission, while creating one needs the
            // add permission.
            return IsEditing ? PermissionEnum.TheatreManagement_SaveTheatre : PermissionEnum.TheatreManagement_AddTheatre;
        }

        protected override void DispatchSaveRequest(Action<TheatreFullDTO> onSaved)
        {
            // onSaved receives the entity returned in the response, not the Model that was sent.
            DataService.DispatchRequest<SaveTheatreRequest, TheatreResponse>
                (new SaveTheatreRequest { Entity = Model }, response => onSaved(response.Entity));
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            
            Title = "Add Theatre";
        }

        protected override void CreateDefaultModel()
        {
            // Only IsActive is set here, so every other field starts at its type's default.
            Model = new TheatreFullDTO
            {
                IsActive = true
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Theatre";
            
            DataService.DispatchRequest<GetTheatreRequest, TheatreResponse>
                (new GetTheatreRequest { EntityId = id }, 
                    response =>
                    {
                        // Model is swapped for the fetched entity before the callback, so code
                        // running after the callback sees the loaded record.
                        Model = response.Entity;
                    
                        callback();
                    });
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            
            // The whole list is replaced inside the completion callback rather than filled item by
            // item.
            AddAsyncInitAction<IList<ForeignKeyItem>>(_theatreDataService.GetTheatreGroupList, list =>
            {
                TheatreGroupList = new ObservableCollection<ForeignKeyItem>(list);
                
                // if we're editing and the currently selected item isn't in the list (for example it may have been
                // deactivated or may have got deactivated since we last fetched this list), then add it now
                if (IsEditing)
                {
                    // Raising the TheatreGroupId change after the item is added makes the combo
                    // box re-select the current value once a matching entry exists.
                    TheatreGroupList.AddDtoIfNotInList(Model.TheatreGroupId, 
                        () => RaisePropertyChanged(() => TheatreGroupId),
                        (theatreGroupId, addToList) => 
                        {
                            // The single group is fetched by id and added through addToList once
                            // its response arrives.
                            DataService.DispatchRequest<GetTheatreGroupRequest, TheatreGroupResponse>(
                                new GetTheatreGroupRequest { EntityId = theatreGroupId }, 
                                response => 
                                {
                                    addToList(new ForeignKeyItem(response.Entity.Id, response.Entity.Name, response.Entity.IsActive));
                                });
                        });
                }
            });
        }
    }
}

/*
 * Adds and edits item content header lookups. A new record starts from CreateDefaultModel as an
 * active, non-default, unprotected PackItemHeader lookup, while editing first loads the header by
 * id. Saving asks the server whether the header is used only at the current site: if so it saves
 * at once, and otherwise it asks for confirmation and saves only when confirmed. The permission
 * needed to save depends on whether the screen is adding or editing.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Autoclave;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof(IPackItemHeaderAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class PackItemHeaderAddEditViewModel : AddEditRecordViewModel<LookupFullDTO>, IPackItemHeaderAddEditViewModel
    {
        [ImportingConstructor]
        public PackItemHeaderAddEditViewModel()
        {
            // Validation rules for the model come from PackItemHeaderValidator, set once at
            // construction.
            Validator = new PackItemHeaderValidator();
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Adding needs AddNewPackItemHeader and editing needs EditPackItemHeader.
            return !IsEditing ? PermissionEnum.AddNewPackItemHeader : PermissionEnum.EditPackItemHeader;
        }

        protected override void DispatchSaveRequest(Action<LookupFullDTO> onSaved)
        {
            // The site check uses Model.Id before anything is saved, so the warning can appear
            // before the change reaches other sites.
            DataService.DispatchRequest<CheckHeaderIsOnlyUsedAtCurrentSiteRequest, CheckHeaderIsOnlyUsedAtCurrentSiteResponse>(
                new CheckHeaderIsOnlyUsedAtCurrentSiteRequest
                {
                    HeaderId = Model.Id
                }, (onlyAtThisSite) =>
                {
                    // True means no items at another site use this header, so no confirmation is
                    // asked.
                    if (onlyAtThisSite.Response)
                    {
                        DataService.DispatchRequest<SavePackItemHeaderRequest, PackItemHeaderResponse>(
                            new SavePackItemHeaderRequest { Entity = Model },
                            (response) =>
                            {
                                onSaved(response.Entity);
                            });
                    }
                    else
                    {
                        RaiseConfirmInteractionRequest("Multi site warning", "Header is also associated with Items on a different site. Do you wish to proceed?", (Confirmed) =>
                        {
                            // If the user declines, onSaved is never called and the model stays
                            // unsaved.
                            if (Confirmed)
                            {
                                DataService.DispatchRequest<SavePackItemHeaderRequest, PackItemHeaderResponse>(
                                    new SavePackItemHeaderRequest { Entity = Model },
                                    (response) =>
                                    {
                                        onSaved(response.Entity);
                                    });
                            }
                        });
                    }
                });
            

            
        }

        public string Description
        {
            get
            {
                // Reads and writes go straight to Model, so Model must be set before a binding
                // touches this property.
                return Model.Description;
            }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Item Content Header";
        }

        protected override void CreateDefaultModel()
        {
            // LookupType marks the record as an item content header; the description starts empty
            // for the user to fill in.
            Model = new LookupFullDTO
            {
                IsActive = true,
                Description = String.Empty,
                LookupType = LookupTypeEnum.PackItemHeader,
                IsDefault = false,
                IsProtected = false
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Item Content Header";
            DataService.DispatchRequest<GetPackItemHeaderRequest, PackItemHeaderResponse>(
                new GetPackItemHeaderRequest { EntityId = id },
                (response) =>
                    {
                        // The callback runs only after Model holds the loaded header, so whatever
                        // it triggers sees the fetched values.
                        Model = response.Entity;
                        callback();
                    });
        }

    }
}

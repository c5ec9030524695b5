/*
 * Handles what happens after a save, the validation rules and the tracking and template flag
 * changes for the add/edit inventory view model. After a save, a new pack publishes a creation
 * event and may open a detail popup, while an edited pack may send a GIAI cleanup request. Comment
 * properties on the view model are checked by running the rules for the model's Comments
 * collection and keeping only the errors for the matching indexed path. A request to change
 * IsTrackable passes through location and status checks when going to non-trackable. Going to
 * trackable runs a chain of asynchronous lookups and a server request first. When the change is
 * allowed, both directions end in SetIsTrackableValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Views;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public sealed partial class AddEditInventoryViewModel : AddEditRecordViewModel<PackFullDTO>, IAddEditInventoryViewModel, IPackItemTypeDependent
    {
        /// <summary>
        /// Runs after a successful save, with the saved entity. A new pack announces itself to
        /// other modules through PackCreatedEvent, while an edit triggers the GIAI cleanup for the
        /// saved pack id.
        /// </summary>
        protected override void OnSaved(PackFullDTO entity)
        {
            if (!IsEditing)
                EventAggregator.GetEvent<PackCreatedEvent>().Publish(entity);
            else
                AfterSaveGIAICleanup(entity.PackId);

            base.OnSaved(entity);

            // Only a newly created pack whose item type is not limited-use opens the detail popup.
            // The popup is built from Model.PackId, so it has to come after the save has produced
            // that id.
            if (!IsEditing && !_packItemTypeService.IsLimitedUsePackItem(Model.PackItemTypeId))
                ViewDetails();
        }

        /// <summary>
        /// Sends the cleanup request only when _anyExistingGIAICodes is set. Otherwise nothing is
        /// sent to the server.
        /// </summary>
        private void AfterSaveGIAICleanup(Guid Id)
        {
            if (_anyExistingGIAICodes)
                this.DataService.DispatchRequest<SavePackGIAICleanupRequest, EmptyResponse>(new SavePackGIAICleanupRequest
                {
                    PackId = Id
                });
        }


        protected override void OnViewActivated()
        {
            // Subscribing here lets a supplier created in the popup opened by CreateSupplier be
            // added to this view's list through SupplierCreated. The matching unsubscribe is in
            // OnViewDeactivated.
            EventAggregator.GetEvent<CompositePresentationEvent<SupplierFullDTO>>().Subscribe(SupplierCreated);
            base.OnViewActivated();
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<PackAlertDTO>>().Unsubscribe(UpdateAlerts);
            EventAggregator.GetEvent<CompositePresentationEvent<SupplierFullDTO>>().Unsubscribe(SupplierCreated);
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Shows the versioning dialog and calls the callback only when the user did not cancel,
        /// passing whether they confirmed. The dialog's view model is also told whether this is a
        /// loan set or a unique-code update.
        /// </summary>
        private void RaiseVersioningRequest(Action<bool> callback)
        {
            _confirmVersioningRequest.Raise(
              new VersionConfirmation { Title = "Version Information", Content = new VersioningViewModel(this.Model, this.SettingService, this.AuthorizationService, this.IsLoanSet || this.Model.UpdateUniqueCode) },
              (VersionConfirmation confirmation) =>
              {
                  // 
                  // check if the confirmation is cancelled else invoke the callback action
                  //
                  if (!confirmation.IsCancelProcess)
                      callback(confirmation.Confirmed);
              });
        }

        // Single item classification does not have pack items, that is why there is this validation
        protected override bool IsItemAllowedToSave()
        {
            // Ordinary packs always pass this check. Only the single-item creation path validates
            // the stand-alone _singleItem against the "Single" rule set.
            if (!_isCreateSingleItem)
                return true;
            var wrapper = new ObjectValidationWrapper(_singleItem);

            Validate(wrapper, "Single");
            return wrapper.IsValid;
        }

        private void ViewDetails()
        {
            // The detail view is opened in read mode for pack items, and the implant flag is
            // passed as text, for example "True".
            var query = new UriQuery();
            query.Add("id", Model.PackId.ToString());
            query.Add("IsEditingPackItems", "false");
            query.Add("IsImplantType", IsImplantItem.ToString());
            NavigateToView("PopupRegion", "InventoryDetailView", query);
        }

        protected override FluentValidation.Results.ValidationResult Validate()
        {
            // Whole-model validation uses the rule set named after ValidationLevel.Save, rather
            // than a per-property rule set.
            return Validator.Validate(Model, null, ValidationLevel.Save.ToString());
        }

        protected override FluentValidation.Results.ValidationResult Validate(string propertyName, string ruleSet)
        {
            // Comment fields on the view model are not model properties, so they are sent to a
            // special path. Every other property goes to the base per-property validation.
            if (IsCommentProperty(propertyName))
                return ValidateCommentProperty(propertyName, ruleSet);

            return base.Validate(propertyName, ruleSet);
        }

        private bool IsCommentProperty(string propertyName)
        {
            // Matches only the nine Comment1 to Comment3 Text, IsLabel and IsCheckList properties.
            // Any other name, including a Comment4 property, returns false.
            return propertyName == GetPropertyName(() => Comment1Text)
                || propertyName == GetPropertyName(() => Comment1IsLabel)
                || propertyName == GetPropertyName(() => Comment1IsCheckList)
                || propertyName == GetPropertyName(() => Comment2Text)
                || propertyName == GetPropertyName(() => Comment2IsLabel)
                || propertyName == GetPropertyName(() => Comment2IsCheckList)
                || propertyName == GetPropertyName(() => Comment3Text)
                || propertyName == GetPropertyName(() => Comment3IsLabel)
                || propertyName == GetPropertyName(() => Comment3IsCheckList);
        }

        private FluentValidation.Results.ValidationResult ValidateCommentProperty(string propertyName, string ruleSet)
        {
            // Validates the entire Comments collection with the given rule set, then keeps only
            // the errors whose property path equals the indexed path for this one view-model
            // property. Errors on other comments are dropped.
            return new FluentValidation.Results.ValidationResult(
                base.Validate(GetModelPropertyName(Model => Model.Comments), ruleSet)
                    .Errors
                    .Where(e => e.PropertyName == GetCommentPropertyName(propertyName)));
        }

        private string GetCommentPropertyName(string propertyName)
        {
            // Finds the first digit from 1 to 9. If there is no digit, the result is -1, and a
            // digit at position 0 gives 0; both are rejected by the check below.
            int startIndex = propertyName.IndexOfAny(new[] { '1', '2', '3', '4', '5', '6', '7', '8', '9' });
            if (startIndex < 1)
                throw new ArgumentException("Property name not of the expected format Comment<Index><PropertyName>");

            // Only a single digit is read, and it is made zero-based. Worked example:
            // "Comment2IsLabel" has its digit at index 7, so the index is 1 and the remainder is
            // "IsLabel", giving "<Comments name>[1].IsLabel".
            var index = int.Parse(propertyName.Substring(startIndex, 1)) - 1;
            var propName = propertyName.Substring(startIndex + 1, propertyName.Length - (startIndex + 1));

            return string.Format("{0}[{1}].{2}", GetModelPropertyName(Model => Model.Comments), index, propName);
        }

        // Validate check box changes relating to the PackDTO IsTrackable property
        private void ValidateIsTrackable(bool newValue)
        {
            // The ViewModel has not been saved yet so must be a new pack with default setting
            // or if no changes to the IsTrackable, no validation required 
            if (Model.PackId == Guid.Empty || newValue == _originalPackTrackingStatus)
            {
                SetIsTrackableValue(newValue);
            }
            else
            {
                // Trackable to non-trackable change requested
                if (_originalPackTrackingStatus)
                {
                    // A trackable item cannot become non-trackable while it has a current
                    // location, unless its parent is a Box or BoxLid. In the blocked case the
                    // model value is left unchanged and only a notification is shown.
                    if (Model.CurrentLocationId.HasValue && Model.ParentType.HasValue
                        && Model.ParentType.Value != TrackedEntityTypeEnum.Box && Model.ParentType.Value != TrackedEntityTypeEnum.BoxLid)
                    {
                        var message = $"Cannot change from trackable to non-trackable status as Item is in '{Model.CurrentLocation}'.";
                        RaiseNotificationRequest("Cannot change Tracking status", message);
                    }
                    else if (IsPackInPendingState())
                    {
                        var message = $"Cannot change from trackable to non-trackable status as Item position is '{Model.Position}'.";
                        RaiseNotificationRequest("Cannot change Tracking status", message);
                    }
                    else
                    {
                        SetIsTrackableValue(newValue);
                    }
                }
                else
                {
                    // Going from non-trackable to trackable is decided asynchronously.
                    // IsSoftPackNvalneNixable and the calls after it apply the value only once the
                    // lookups finish.
                    IsSoftPackNvalneNixable(newValue);
                    return;
                }
            }
        }

        private bool IsPackInPendingState()
        {
            // These are the eight statuses treated as pending. An item in any of them keeps its
            // trackable status.
            List<TrackedEntityStatusEnum> pendingStatuses = new List<TrackedEntityStatusEnum>()
                    {
                        TrackedEntityStatusEnum.SorterPending,
                        TrackedEntityStatusEnum.RecalledWard,
                        TrackedEntityStatusEnum.ReturnWardPending,
                        TrackedEntityStatusEnum.DecontaminatePending,
                        TrackedEntityStatusEnum.ProcessSupplementaryPending,
                        TrackedEntityStatusEnum.PackerSupplementaryPending,
                        TrackedEntityStatusEnum.ContaminationPending,
                        TrackedEntityStatusEnum.ContaminationCSRPending
                    };

            return pendingStatuses.Contains(Model.Status);
        }

        private void SetIsTrackableValue(bool newValue, bool removeOldNTP = false)
        {
            // The flag for removing redundant NvalneNixable records travels with the model. It is
            // true only when the user has confirmed removing off-site records.
            Model.IsTrackable = newValue;
            Model.RemoveRedundantNvalneNixableRecords = removeOldNTP;

            // Raise changes
            RaisePropertyChanged(() => this.IsTrackable);
            // Dependent properties such as purchase details and the autoclave option are refreshed
            // because they depend on IsTrackable.
            RaisePropertyChanged(() => this.ShowPurchaseDetails);
            RaisePropertyChanged(() => this.ShowAutoclaveVacPackOption);

            // Remove Purchase Details
            this.PurchaseDate = null;
            // Purchase date and price are cleared on every tracking change, in either direction.
            this.PurchasePrice = null;

            // The GIAI assign command is re-evaluated here.
            _assignGIAICodeCommand.RaiseCanExecuteChanged();

            // A non-trackable item cannot require the check wash area, so that flag is reset.
            if (!IsTrackable)
                MustSetCheckWashArea = false;
        }

        private void IsSoftPackNvalneNixable(bool newValue)
        {
            // Loads the instrument pack item types. If the current InstrumentPackItemTypeId
            // matches a type whose name is LookupNameEnum.Single, the change is refused. Otherwise
            // the process goes on to fetch the NvalneNixable packs.
            this._dataService.GetAllInstrumentPackItemTypes(
                (instrumentPackItemTypes) =>
                {
                    if (instrumentPackItemTypes.FirstOrDefault(pi => pi.Id == this.InstrumentPackItemTypeId && pi.Name == LookupNameEnum.Single) != null)
                    {
                        RaiseNotificationRequest("Can't change Tracking status", "Cannot change soft pack to trackable");
                    }
                    else
                    {
                        GetNvalneNixablePacks();
                    }
                },
                false);
        }

        private void GetNvalneNixablePacks()
        {
            // Asks the server for the NvalneNixable pack records of this pack id and hands the
            // resulting list to ValidateNvalneNixable.
            this.DataService.DispatchRequest<GetAllNvalneNixablePackRequest, NvalneNixablePackListResponse>(
                new GetAllNvalneNixablePackRequest
                {
                    PackId = this.Model.PackId
                },
                (response) => { ValidateNvalneNixable(response.NvalneNixablePackList); }
            );
        }

        private void ValidateNvalneNixable(IList<NvalneNixablePackHeaderDTO> nvalneNixablePackList)
        {
            // An empty list means nothing blocks the change, so the item becomes trackable
            // straight away. This is handled in the outer else branch.
            if(nvalneNixablePackList.Any())
            {
                StringBuilder sb = new StringBuilder();

                // First filter to get items in available position
                var availablePack = nvalneNixablePackList.Where(x => x.ParentType == TrackedEntityTypeEnum.Available);

                // Second filter for items in other non-trackable statuses (dispatched, procecess supp, packer supp, decon etc)
                var otherNvalneNixablePack = nvalneNixablePackList.Except(availablePack);
                // Records in any position other than Available block the change. They are listed,
                // numbered from 1 and ordered by Lot. Worked example: records with lots 5 and 3
                // are shown as "1: … - Lot 3" and then "2: … - Lot 5".
                if (otherNvalneNixablePack.Any())
                {
                    int i = 1;
                    sb.AppendLine("Cannot change from non-trackable to trackable status as Items are in the following restricted position(s)");

                    foreach (var pack in otherNvalneNixablePack.OrderBy(x => x.Lot))
                    {
                        sb.AppendFormat("{0}{1}: ", Environment.NewLine, i.ToString());
                        i++;

                        // If record has a parent name, i.e Dispatched to trolley '1'
                        if (!String.IsNullOrEmpty(pack.ParentName))
                        {
                            sb.AppendFormat("{0} ({1})", pack.StatusName, pack.ParentName);
                        }
                        else
                        {
                            // Add the status name
                            switch (pack.Status)
                            {
                                // These five statuses are all reported under one combined label.
                                // The washer name is appended when one is present.
                                case TrackedEntityStatusEnum.ProcessSupplementary:
                                case TrackedEntityStatusEnum.ProcessSupplementaryDone:
                                case TrackedEntityStatusEnum.PackerSupplementary:
                                case TrackedEntityStatusEnum.PackerSupplementaryDone:
                                case TrackedEntityStatusEnum.Decontaminate:
                                    sb.Append("PROCESS SUPLEMENTARY");
                                    if(!String.IsNullOrWhiteSpace(pack.Washer))
                                    {
                                        sb.AppendFormat("  ({0})", pack.Washer);
                                    }
                                    break;
                                default:
                                    sb.Append(pack.StatusName);
                                    break;
                            }
                        }

                        // A pack may not have an associated lot nor an associated stock, in which case it is safe to ignore it   
                        if (pack.Lot > 0)
                            sb.AppendFormat(" - Lot {0}", pack.Lot);
                    }
                    sb.AppendFormat("{0}Please complete these processes before changing the tracking status", Environment.NewLine);
                    RaiseNotificationRequest("Can't change Tracking status", sb.ToString());
                }
                else if(availablePack.Any())
                {
                    // When only Available records exist, the user is asked whether to remove them.
                    // Worked example: two records give "There are currently 2 Item(s)…".
                    sb.AppendFormat("There are currently {0} Item(s) being recorded in an off site position{1}{1}", 
                                            availablePack.Count().ToString(), 
                                            Environment.NewLine);
                    sb.Append("Do you wish to remove these record(s) and allow this Item to become trackable?");
                    RaiseConfirmInteractionRequest("Confirm change of Tracking status", sb.ToString(),
                    "Remove records", "Keep non-track",
                    (confirmed) =>
                    {
                        // Confirming sets trackable and marks the old records for removal.
                        // Declining leaves the item non-trackable.
                        if(confirmed)
                            SetIsTrackableValue(true, true);
                    });
                }
                else
                {
                    SetIsTrackableValue(true);
                }
            }
            else
            {
                SetIsTrackableValue(true);
            }
        }

        /// <summary>
        /// Forces IsTrackable to false once the lookup shows that the current instrument pack item
        /// type is the Single type. For any other type it does nothing.
        /// </summary>
        private void SetNvalneNixable()
        {
            this._dataService.GetAllInstrumentPackItemTypes(
                (instrumentPackItemTypes) =>
                {
                    if (instrumentPackItemTypes.FirstOrDefault(pi => pi.Id == this.InstrumentPackItemTypeId && pi.Name == LookupNameEnum.Single) != null)
                    {
                        this.IsTrackable = false;
                    }
                },
                false);
        }

        private void ValidateIsTemplate(bool newValue)
        {
            // The template flag can change only when CanEditTemplateProperty allows it. Otherwise
            // a notification is shown and the model is untouched.
            if (this.CanEditTemplateProperty)
            {
                Model.IsTemplate = newValue;

                // Clear
                if (newValue)
                {
                    // A template carries no user code or GIAI, so both are blanked when it becomes
                    // a template. They are not restored when it stops being one.
                    Model.UserCode = string.Empty;
                    Model.GIAI = string.Empty;
                    RaisePropertyChanged(() => this.UserCode);
                    RaisePropertyChanged(() => this.GIAI);
                }

                // Raise changes
                RaisePropertyChanged(() => this.IsTemplate);
                RaisePropertyChanged(() => this.IsNotTemplate);

                // The two assign commands are re-evaluated after the template state changes.
                _assignUserCodeCommand.RaiseCanExecuteChanged();
                _assignGIAICodeCommand.RaiseCanExecuteChanged();
            }
            else
            {
                RaiseNotificationRequest("Error", "Cannot change Template flag as Item in use");
            }
        }

        /// <summary>
        /// The item type cannot be edited in single-item creation mode.
        /// </summary>
        public bool IsItemTypeEditEnabled => !_isCreateSingleItem;

        private void InitCreateSingle(Guid packItemId)
        {
            // Loads the stock record with a synchronous request. The returned entity fills a
            // one-line stock pack item with quantity 1 and sort order 1.
            var response = this.DataService.DispatchRequest<GetStockRequest, StockResponse>(new GetStockRequest { EntityId = packItemId });

            _singleItem = new PackItemDTO()
            {
                StockId = response.Entity.Id,
                StockCharge = response.Entity.Charge,
                StockDescription = response.Entity.Description,
                StockCode = response.Entity.UniqueCode,
                StockSMV = response.Entity.StockSMV,
                StockUserCode = response.Entity.UserCode,
                Quantity = 1,
                SortOrder = 1,
                LineType = PackItemLineTypeEnum.Stock,
                GIAI = string.Empty
            };
            // The pack description is copied from the stock description.
            Description = response.Entity.Description;
        }

        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }

        public IInteractionRequest AddSymbolRequest
        {
            get { return _addSymbolRequest; }
        }

        public InteractionRequest<Notification> SetCursor { get; private set; }

        private bool CanCreateSupplier()
        {
            // Requires the supplier-create data maintenance permission.
            return AuthorizationService.HasPermission(PermissionEnum.DataMaintenanceSupplierCreate);
        }

        private void CreateSupplier()
        {
            // Calling this without that permission throws, rather than opening the popup.
            if (!CanCreateSupplier())
                throw new InvalidOperationException();

            NavigateToView("PopupRegion", "SupplierAddEditView");
        }

        private void SupplierCreated(SupplierFullDTO supplier)
        {
            // Adds the new supplier, then rebuilds the list in description order as a new
            // collection.
            this.SupplierList.Add(supplier.ToForeignKeyItem());
            this.SupplierList = new System.Collections.ObjectModel.ObservableCollection<ForeignKeyItem>(this.SupplierList.OrderBy(x => x.Description));
            // The new supplier is selected only when no supplier, or an empty Guid, is selected.
            // An existing choice is kept.
            if (this.SupplierId == null || this.SupplierId == Guid.Empty)
                this.SupplierId = supplier.Id;
        }

        private void LoadPendingPackConfirmed(bool confirmed)
        {
            // On confirm, the model is replaced with the pack saved on the workstation, if one
            // exists. On decline, the saved copy is deleted.
            if (confirmed)
            {
                var pack = _inventoryLeavePendingService.LoadDTOFromWorkstation();
                if (pack != null)
                {
                    // Re-assign view model
                    this.Model = pack;

                    // SLA settings are loaded again for the restored model.
                    GetSLASettings();

                    // Clear options
                    this.IsPackValueOnly = this.Model.IncludeStockInRating == null ? default(bool?) : !this.Model.IncludeStockInRating;
                    this.IsIncludeStockTotal = this.Model.IncludeStockInRating;

                    RaisePropertyChanged(() => this.IsPackValueOnly);
                    RaisePropertyChanged(() => this.IsIncludeStockTotal);

                }
            }
            else
            {
                // Remove the saved DTO
                _inventoryLeavePendingService.RemoveDTOFromWorkstation();
            }
        }
        private void SetDefaultPackItemType(IList<LookupHeaderDTO> items)
        {
            // Picks the first lookup marked IsDefault and applies that type's defaults to this
            // view model. If none is marked, nothing changes.
            var itemType = items.FirstOrDefault(pi => pi.IsDefault);

            if (itemType != null)
            {
                this.PackItemTypeId = itemType.Id;
                _packItemTypeService.SetPackItemDefaults(this);
            }
        }
        private void SetSingleInstrumentPackItemType(IList<LookupHeaderDTO> items)
        {
            // Matches the description "SINGLE" exactly, including case. If there is no match,
            // InstrumentPackItemTypeId is left as it is.
            var itemType = items.FirstOrDefault(pi => pi.Description == "SINGLE");

            if (itemType != null)
            {
                this.InstrumentPackItemTypeId = itemType.Id;
            }
        }
    }
}

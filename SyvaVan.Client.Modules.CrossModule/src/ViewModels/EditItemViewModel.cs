/*
 * Drives an editing screen for the action recorded against one stock pack item. The item is
 * fetched by id, and its type decides whether the user may choose an action (only pending items)
 * or just sees the current one. The chosen action switches which location and concession inputs
 * are enabled. Repair and service locations load asynchronously, sorted by description, and the
 * location name on the model is kept in step with the selected id and the loaded list. Most
 * properties read and write straight through to the model DTO and raise change notifications only
 * on a real change. Saving sends the whole model, validated with the Create rule set, and adding
 * is not supported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported through MEF as IEditItemViewModel, and KeepAlive false lets Prism drop the instance
    /// from its region when the view is deactivated.
    /// </summary>
    [Export(typeof(IEditItemViewModel))]
    [Microsoft.Practices.Prism.Regions.RegionMemberLifetime(KeepAlive = false)]
    public class EditItemViewModel : AddEditRecordViewModel<PackItemActionEditDTO>, IEditItemViewModel
    {
        #region Variables
        /// <summary>
        /// Supplies the repair and service location lookup; assigned once by the importing
        /// constructor.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        private ObservableCollection<ForeignKeyItem> _repairServiceLocationList;
        private ObservableCollection<ForeignKeyItemWithCode> _actionList;
        /// <summary>
        /// Holds the action chosen from ActionList; choosing it drives Model.Type, but the entry
        /// itself is not stored on the model.
        /// </summary>
        private ForeignKeyItemWithCode _selectedActionType;
        /// <summary>
        /// Text shown for items that are not pending: the enum name of the loaded type.
        /// </summary>
        private string _action;
        private bool _canSelectLocation;
        private bool _canSelectConcession;
        /// <summary>
        /// True when the loaded item's type is Pending, the only case where an action can be
        /// chosen; InitViewData also checks it to decide whether to select the action.
        /// </summary>
        private bool _isPending;
        private string _printLabelText;
        #endregion

        #region Constructor
        [ImportingConstructor]
        public EditItemViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            Validator = new PackItemActionEditValidator();
        }
        #endregion

        #region Properties
        public string Title { get { return "Edit Stock Item"; } }
        public string UniqueCode { get { return Model.UniqueCode; } }
        public string UserCode { get { return Model.UserCode; } }
        public string Description { get { return Model.Description; } }

        public ForeignKeyItemWithCode SelectedActionType
        {
            get
            {
                return _selectedActionType;
            }
            set
            {
                if (_selectedActionType != value)
                {
                    _selectedActionType = value;
                    RaisePropertyChanged(() => SelectedActionType);
                }
                // The switch sits outside the change check, so assigning the same action again
                // reapplies its location and concession rules. Codes match the enum names built in
                // InitViewData, and any other code leaves everything untouched.
                if (_selectedActionType != null)
                {
                    switch (_selectedActionType.Code)
                    {
                        case "Missing":
                            {
                                // Missing items have no location, and clearing the id also blanks
                                // the stored location name through
                                // UpdateRepairServiceLocationName.
                                RepairServiceLocationId = null;
                                CanSelectLocation = false;
                                CanSelectConcession = true;
                                Model.Type = RepairServiceTypeEnum.Missing;
                                break;
                            }
                        case "Repair":
                        case "Service":
                            {
                                CanSelectLocation = true;
                                CanSelectConcession = true;
                                // An already chosen location is kept; otherwise the first entry of
                                // the description-sorted list is preselected, e.g. with "Alpha
                                // Lab" and "Beta Lab" loaded, Alpha Lab is picked.
                                if (this.RepairServiceLocationId == null && RepairServiceLocationList.Any())
                                {
                                    this.RepairServiceLocationId = RepairServiceLocationList.First().Id;
                                }
                                Model.Type = _selectedActionType.Code == "Repair"
                                    ? RepairServiceTypeEnum.Repair
                                    : RepairServiceTypeEnum.Service;
                                break;
                            }
                        case "Pending":
                            {
                                CanSelectLocation = true;
                                // Turning concession off here only clears the flag; any existing
                                // PackConcession object stays on the model.
                                AllowConcession = false;
                                CanSelectConcession = false;
                                Model.Type = RepairServiceTypeEnum.Pending;
                                break;
                            }
                    }

                }
            }
        }

        public string Action
        {
            get { return _action; }
            set
            {
                if (_action != value)
                {
                    _action = value;
                    RaisePropertyChanged(() => Action);
                }
            }
        }

        public bool CanSelectLocation
        {
            get { return _canSelectLocation; }
            set
            {
                if (_canSelectLocation != value)
                {
                    _canSelectLocation = value;
                    RaisePropertyChanged(() => CanSelectLocation);
                }
            }
        }

        public bool CanSelectConcession
        {
            get { return _canSelectConcession; }
            set
            {
                if (_canSelectConcession != value)
                {
                    _canSelectConcession = value;
                    RaisePropertyChanged(() => CanSelectConcession);
                }
            }
        }
        public bool IsPending
        {
            get { return _isPending; }
            set
            {
                if (_isPending != value)
                {
                    _isPending = value;
                    RaisePropertyChanged(() => IsPending);
                }
            }
        }

        public Guid? RepairServiceLocationId
        {
            get
            {
                return Model.RepairServiceLocationId;
            }
            set
            {
                // Changing the id refreshes the stored location name before notifying, so the DTO
                // sent on save carries a name that matches the id.
                if (Model.RepairServiceLocationId != value)
                {
                    Model.RepairServiceLocationId = value;
                    UpdateRepairServiceLocationName();
                    RaisePropertyChanged(() => RepairServiceLocationId);
                }
            }
        }

        private void UpdateRepairServiceLocationName()
        {
            // There are three outcomes. An id found in the loaded list sets its description as the
            // name, and an id missing from the list leaves the old name. No id, or a list not yet
            // loaded, empties the name, which the list setter recomputes once locations arrive.
            if (Model.RepairServiceLocationId.HasValue &&
                          (RepairServiceLocationList != null))
            {
                var repairServiceLocation = RepairServiceLocationList.FirstOrDefault(
                        rsl => (rsl.Id == Model.RepairServiceLocationId.Value));

                if (repairServiceLocation != null)
                {
                    Model.RepairServiceLocationName = repairServiceLocation.Description;
                }
            }
            else
            {
                Model.RepairServiceLocationName = string.Empty;
            }
        }

        public string Reason
        {
            get { return Model.Reason; }
            set
            {
                if (Model.Reason != value)
                {
                    Model.Reason = value;
                    RaisePropertyChanged(() => Reason);
                }
            }
        }

        public int Quantity
        {
            get { return Model.Quantity; }
            set
            {
                if (Model.Quantity != value)
                {
                    Model.Quantity = value;
                    RaisePropertyChanged(() => Quantity);
                }
            }
        }

        public decimal Cost
        {
            get { return Model.Cost; }
            set
            {
                if (Model.Cost != value)
                {
                    Model.Cost = value;
                    RaisePropertyChanged(() => Cost);
                }
            }
        }

        public bool AllowConcession
        {
            get { return Model.AllowConcession; }
            set
            {
                if (Model.AllowConcession != value)
                {
                    Model.AllowConcession = value;
                    // Creating the concession record on first enable is what lets the expiry date,
                    // lock and comment setters take effect, since they ignore assignments while
                    // PackConcession is null; disabling later keeps the record.
                    if (Model.AllowConcession && Model.PackConcession == null)
                    {
                        Model.PackConcession = new PackConcessionDTO();
                    }
                    RaisePropertyChanged(() => AllowConcession);
                    // Re-evaluates whether the save command can run after the concession flag
                    // changes.
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        public DateTime? ConcessionExpiryDate
        {
            get
            {
                return Model.PackConcession != null
                    ? Model.PackConcession.ConcessionExpiryDate
                    : (Nullable<DateTime>)null;
            }
            set
            {
                // Assignments are dropped while no concession record exists, so AllowConcession
                // must be turned on first; a change also re-raises AllowConcession for bindings
                // that read it.
                if (Model.PackConcession != null && Model.PackConcession.ConcessionExpiryDate != value)
                {
                    Model.PackConcession.ConcessionExpiryDate = value;
                    RaisePropertyChanged(() => ConcessionExpiryDate);
                    RaisePropertyChanged(() => AllowConcession);
                }
            }
        }

        public bool LockOnConcessionExpiryDate
        {
            get
            {
                return Model.PackConcession != null && Model.PackConcession.LockOnConcessionExpiryDate;
            }
            set
            {
                if (Model.PackConcession != null &&
                    Model.PackConcession.LockOnConcessionExpiryDate != value)
                {
                    Model.PackConcession.LockOnConcessionExpiryDate = value;
                    // Changing the lock also re-raises the expiry date and concession flag so
                    // views bound to them re-read their values.
                    RaisePropertyChanged(() => LockOnConcessionExpiryDate);
                    RaisePropertyChanged(() => ConcessionExpiryDate);
                    RaisePropertyChanged(() => AllowConcession);
                }
            }
        }

        public string Comment
        {
            // Like the other concession properties, Comment reads as empty and ignores assignments
            // when no concession record exists.
            get { return Model.PackConcession != null ? Model.PackConcession.Comment : string.Empty; }
            set
            {
                if (Model.PackConcession != null && Model.PackConcession.Comment != value)
                {
                    Model.PackConcession.Comment = value;
                    RaisePropertyChanged(() => Comment);
                }
            }
        }

        public bool PrintLabel
        {
            get { return Model.PrintLabel; }
            set
            {
                if (Model.PrintLabel != value)
                {
                    Model.PrintLabel = value;
                    RaisePropertyChanged(() => PrintLabel);
                }
            }
        }

        public string PrintLabelText
        {
            get { return _printLabelText; }
            set
            {
                if (_printLabelText != value)
                {
                    _printLabelText = value;
                    RaisePropertyChanged(() => PrintLabelText);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> RepairServiceLocationList
        {
            get { return _repairServiceLocationList; }
            set
            {
                if (_repairServiceLocationList != value)
                {
                    _repairServiceLocationList = value;
                    // Replacing the list re-resolves the location name, which covers an item
                    // loaded before its locations arrived.
                    UpdateRepairServiceLocationName();
                    RaisePropertyChanged(() => RepairServiceLocationList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItemWithCode> ActionList
        {
            get { return _actionList; }
            set
            {
                if (_actionList != value)
                {
                    _actionList = value;
                    RaisePropertyChanged(() => ActionList);
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns without effect while the model or list is null. Otherwise it selects the entry
        /// whose code equals the model type's enum name, which runs the SelectedActionType rules.
        /// First would throw on no match, but both callers only reach it for Pending, which
        /// ActionList always contains.
        /// </summary>
        void SetActionType()
        {
            if(this.Model!=null && this.ActionList!=null)
                this.SelectedActionType = this.ActionList.First(x => x.Code == this.Model.Type.ToString());
        }

        #region Overrides

        protected override void CreateDefaultModel()
        {
            Model = new PackItemActionEditDTO();
        }

        /// <summary>
        /// The actions a pending item can take (their codes are the RepairServiceTypeEnum names
        /// SetActionType matches), then the repair and service locations.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            // Each entry uses the enum name for both text and code and gets a fresh random Guid,
            // so entries are matched by code, never by id.
            ActionList = new ObservableCollection<ForeignKeyItemWithCode>(
                new[] { RepairServiceTypeEnum.Missing, RepairServiceTypeEnum.Repair, RepairServiceTypeEnum.Service, RepairServiceTypeEnum.Pending }
                    .Select(t => new ForeignKeyItemWithCode(Guid.NewGuid(), t.ToString(), true, t.ToString())));
            if (IsPending)
            {
                SetActionType();
            }

            // The locations arrive later through OnRepairServiceLocationsLoaded, so location
            // defaults and names must not assume the list is filled yet.
            _dataService.GetAllRepairServiceLocations(OnRepairServiceLocationsLoaded, false);
        }

        protected override void OnNavigateToViewForAdding()
        {
            // Only editing an existing item is supported; navigating here to add throws.
            throw new InvalidOperationException();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Error reporting is off from before the request until the loaded model and its flags
            // are in place, and is turned back on just before the navigation callback.
            IsErrorReportingDisabled = true;

            DataService.DispatchRequest<GetItemForActionEditRequest, EditItemResponse>(
                new GetItemForActionEditRequest { EntityId = id },
                response =>
                {
                    Model = response.Entity;
                    if (Model.Type == RepairServiceTypeEnum.Pending)
                    {
                        IsPending = true;                        
                        // SetActionType does nothing until InitViewData has filled ActionList,
                        // which selects the pending action then.
                        SetActionType();
                    }
                    else
                    {
                        IsPending = false;
                        // Non-pending items keep their type: Action shows it as text, concession
                        // stays editable, and a location can be chosen unless the item is Missing.
                        Action = Model.Type.ToString();
                        CanSelectConcession = true;
                        CanSelectLocation = Model.Type != RepairServiceTypeEnum.Missing;
                    }

                    IsErrorReportingDisabled = false;
                    callback();
                });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Saving requires the ManageCSSDStock permission.
            return PermissionEnum.ManageCSSDStock;
        }

        protected override void DispatchSaveRequest(Action<PackItemActionEditDTO> onSaved)
        {
            // Sends the whole model; onSaved receives the entity returned in the response rather
            // than the local model.
            DataService.DispatchRequest<EditItemRequest, EditItemResponse>(
                new EditItemRequest { Entity = Model },
                response =>
                {
                    onSaved(response.Entity);
                });
        }
        #endregion

        protected override FluentValidation.Results.ValidationResult Validate()
        {
            // Uses the Create rule set even though this view only edits existing items.
            return Validator.Validate(Model, ruleSet: ValidationLevel.Create.ToString());
        }

        private void OnRepairServiceLocationsLoaded(IList<ForeignKeyItem> items)
        {
            // The sort fixes which location Repair and Service preselect, and assigning the
            // property also resolves the current location name.
            RepairServiceLocationList = new ObservableCollection<ForeignKeyItem>(items.OrderBy(x => x.Description));
        }
    }
}

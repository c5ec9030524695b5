/*
 * Supplies the inventory add/edit screen with its lookup lists, command properties and command
 * handlers. Most handlers check a Can... predicate first and throw InvalidOperationException when
 * called while not allowed. Alert add and edit open a popup view, while alert delete asks for
 * confirmation and then removes the alert from both Model.Alerts and the displayed Alerts list.
 * User code and GIAI allocation send asynchronous requests through DataService, write the returned
 * scan code into Model, and then refresh the command state. SLA periods are stored on Model as
 * total hours but edited in view-model fields as days and hours: GetSLASettings splits them and
 * SetSLASettings joins them again before the model is stored.
 */
namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;
    using System.Windows.Input;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.Extensions;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.CrossModule.ViewModels;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Exceptions;
    using SyvaVan.Common.Requests.Inventory;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Inventory;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Inventory;

    #region Public Implementation
    //----------------------------------------------------------------------------------------------------------
    public sealed partial class AddEditInventoryViewModel : AddEditRecordViewModel<PackFullDTO>, IAddEditInventoryViewModel, IPackItemTypeDependent
    {
        /// <summary>
        /// The lookup list setters compare by reference. Assigning the same collection instance
        /// raises no change notification, but assigning a new collection raises one even when its
        /// items are equal.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> PackSterileMethods
        {
            get
            {
                return _packSterileMethods;
            }
            set
            {
                if (_packSterileMethods != value)
                {
                    _packSterileMethods = value;
                    this.RaisePropertyChanged(() => this.PackSterileMethods);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> SecondarySterileMethods
        {
            get
            {
                return _secondarySterileMethods;
            }
            set
            {
                if (_secondarySterileMethods != value)
                {
                    _secondarySterileMethods = value;
                    this.RaisePropertyChanged(() => this.SecondarySterileMethods);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackWashMethods
        {
            get
            {
                return _packWashMethods;
            }
            set
            {
                if (_packWashMethods != value)
                {
                    _packWashMethods = value;
                    this.RaisePropertyChanged(() => this.PackWashMethods);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> WasherProgramTypes
        {
            get
            {
                return _washerProgramTypes;
            }
            set
            {
                if (_washerProgramTypes != value)
                {
                    _washerProgramTypes = value;
                    this.RaisePropertyChanged(() => this.WasherProgramTypes);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> AutoclaveProgramTypes
        {
            get
            {
                return _autoclaveProgramTypes;
            }
            set
            {
                if (_autoclaveProgramTypes != value)
                {
                    _autoclaveProgramTypes = value;
                    this.RaisePropertyChanged(() => this.AutoclaveProgramTypes);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackRatings
        {
            get
            {
                return _packRatings;
            }
            set
            {
                if (_packRatings != value)
                {
                    _packRatings = value;
                    this.RaisePropertyChanged(() => this.PackRatings);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackSkillLevels
        {
            get
            {
                return _packSkillLevels;
            }
            set
            {
                if (_packSkillLevels != value)
                {
                    _packSkillLevels = value;
                    this.RaisePropertyChanged(() => this.PackSkillLevels);
                }
            }
        }

        public ObservableCollection<ForeignKeyItemWithCode> OwnerSiteLocations
        {
            get
            {
                return _ownerSiteLocations;
            }
            set
            {
                if (_ownerSiteLocations != value)
                {
                    _ownerSiteLocations = value;
                    this.RaisePropertyChanged(() => this.OwnerSiteLocations);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> TheatreItemGroups
        {
            get
            {
                return _theatreItemGroups;
            }
            set
            {
                if (_theatreItemGroups != value)
                {
                    _theatreItemGroups = value;
                    this.RaisePropertyChanged(() => this.TheatreItemGroups);
                }
            }
        }

        /// <summary>
        /// The handler receives the name of the field to clear as a string; see ClearSelection for
        /// the names it accepts.
        /// </summary>
        public ICommand ClearSelectionCommand
        {
            get { return _clearcommand; }
        }

        public ICommand SuppressScanAutoEnter
        {
            get { return _suppressScanAutoEnter; }
        }

        public ICommand AddAlertCommand
        {
            get { return _addAlertCommand; }
        }

        public ICommand EditAlertCommand
        {
            get { return _editAlertCommand; }
        }

        public ICommand DeleteAlertCommand
        {
            get { return _deleteAlertCommand; }
        }

        public ICommand AssignUserCodeCommand
        {
            get { return _assignUserCodeCommand; }
        }

        public ICommand AssignGIAICodeCommand
        {
            get { return _assignGIAICodeCommand; }
        }

        public ICommand AddSymbolCommand
        {
            get { return _addSymbolCommand; }
        }

        public ICommand ReturnToContentsCommand
        {
            get { return _returnToContents; }
        }

        public ICommand LeavePendingCommand
        {
            get { return _leavePendingCommand; }
        }

        public ICommand CreateSupplierCommand
        {
            get { return _createSupplierCommand; }
        }
        /// <summary>
        /// The can-execute state of this command and of ViewNextVersionCommand is refreshed after
        /// each version record loads in GetPackVerionRecord.
        /// </summary>
        public ICommand ViewPreviousVersionCommand
        {
            get { return _viewPreviousVersionCommand; }
        }
        public ICommand ViewNextVersionCommand
        {
            get { return _viewNextVersionCommand; }
        }

    }
    #endregion Public Implementation

    #region Private implementation
    //----------------------------------------------------------------------------------------------------------
    public sealed partial class AddEditInventoryViewModel
    {
        private void AddSymbol()
        {
            // The confirmation's Content is cast to string and appended to Description. A null
            // Content leaves the text unchanged, because concatenating null adds nothing, and a
            // null Description plus "x" gives "x". Content of any other type throws
            // InvalidCastException.
            _addSymbolRequest.Raise(new Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation { Title = "Add Symbol" }, c =>
            {
                if (c.Confirmed)
                {
                    // Focus moves to the description field before the text changes, and SetCursor
                    // is raised only after the new description is in place.
                    SetFocus("Description");
                    this.Model.Description = this.Model.Description + (string)c.Content;
                    this.RaisePropertyChanged(() => this.Description);
                    this.SetCursor.Raise(new Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification());
                }
            });
        }

        /// <summary>
        /// Adding an alert is allowed exactly when the record itself can be saved.
        /// </summary>
        private bool CanAddAlert()
        {
            return CanSave();
        }
        private void AddAlert()
        {
            // A call made while the predicate is false is treated as a programming error rather
            // than being ignored.
            if (!CanAddAlert())
            {
                throw new InvalidOperationException();
            }

            AddEditAlert(null);
        }

        private bool CanEditAlert()
        {
            return SelectedAlert != null;
        }
        private void EditAlert()
        {
            if (!CanEditAlert())
            {
                throw new InvalidOperationException();
            }

            AddEditAlert(SelectedAlert);
        }

        /// <summary>
        /// A null dto opens the popup for a new alert, and a non-null dto opens that alert for
        /// editing. The owner-site flag and the pack lot number are passed as query strings, and
        /// the dto is passed as the navigation parameter to PopupRegion.
        /// </summary>
        private void AddEditAlert(PackAlertDTO dto)
        {
            var queryString = new UriQuery();
            queryString.Add("OwnerSite", _isOwnerSite.ToString());
            queryString.Add("PackLotNumber", this.Model.Lot.ToString());
            NavigateToView("PopupRegion", "AddEditAlertView", queryString, dto);
        }

        private bool CanDeleteAlert()
        {
            // System alerts can never be deleted. Deleting any other alert also requires the
            // record to be saveable.
            return SelectedAlert != null && !SelectedAlert.IsSystemAlert && CanSave();
        }

        private void DeleteAlert()
        {
            if (!CanDeleteAlert())
            {
                throw new InvalidOperationException();
            }

            // SelectedAlert is read again inside the callback, so the removal applies to whichever
            // alert is selected when the user confirms.
            RaiseConfirmInteractionRequest("Delete Alert", string.Format("Are you sure you wish to delete the alert '{0}'", SelectedAlert.FlagMessage), c =>
            {
                if (c)
                {
                    // The alert is removed from both the saved model list and the displayed list
                    // so that the two stay in step.
                    Model.Alerts.Remove(SelectedAlert);
                    Alerts.Remove(SelectedAlert);
                }
            });
        }
        private bool CanAssignUserCode()
        {
            // Allocation needs the _canAutoAssignUserCode flag, which UserCodeUpdate clears after
            // one successful allocation. The record must also not be a template, and at least one
            // of the instrument, limited-use or implant pack item type ids must be set.
            return _canAutoAssignUserCode && !Model.IsTemplate && (Model.InstrumentPackItemTypeId.HasValue || Model.LimitedUsePackItemTypeId.HasValue || Model.ImplantPackItemTypeId.HasValue);
        }

        /// <summary>
        /// When the selected id is not an instrument pack type, or that type has no lookup name, the
        /// code-type name falls back to Implant or Instrument from IsImplantItem. That means a
        /// limited-use pack without an instrument type asks for an Instrument code.
        /// </summary>
        private void AssignUserCode()
        {
            if (!CanAssignUserCode())
            {
                throw new InvalidOperationException();
            }
            var packType = InstrumentPackItemTypes.FirstOrDefault(x => x.Id == InstrumentPackItemTypeId);
            if (packType == null || !packType.Name.HasValue)
            {
                if (IsImplantItem)
                    packType = new LookupHeaderDTO { Name = LookupNameEnum.Implant };
                else
                    packType = new LookupHeaderDTO { Name = LookupNameEnum.Instrument };
            }
            FindNextAvailableUserCode(packType);
        }

        private void FindNextAvailableUserCode(LookupDTO packType)
        {
            // packType.Name always has a value here, because AssignUserCode swaps in an Implant or
            // Instrument lookup whenever the matched type has none. The callback runs when the
            // response arrives, not during this call.
            var request = new GetNextUserCodeRequest { UserCodeType = packType.Name.Value, TransferPointId = DefaultTransferPointId };
            this.DataService.DispatchRequest<GetNextUserCodeRequest, ScanCodeResponse>(request, (response) =>
            {

                // On failure only a notification is shown. The model and the flag stay unchanged,
                // so the command remains available for another try.
                if (response.IsSuccess)
                {
                    UserCodeUpdate(response.ScanCode);
                }
                else
                {
                    RaiseNotificationRequest("Unable to auto allocate User Code", "The System is not able to auto allocate a User Code at this time");
                }
            });
        }

        private void UserCodeUpdate(string ScanCode)
        {
            this.Model.UserCode = ScanCode;
            this.RaisePropertyChanged(() => this.UserCode);
            // Clearing the flag makes CanAssignUserCode false. RaiseCanExecuteChanged then makes
            // bound controls query it again and disable the command.
            _canAutoAssignUserCode = false;
            _assignUserCodeCommand.RaiseCanExecuteChanged();
        }

        private bool CanAssignGIAICode()
        {
            // A GIAI is allocated only while the field is empty, the item is trackable and the
            // record is not a template. Once GIAICodeUpdate fills the field, this predicate turns
            // false by itself, so no separate flag is needed.
            return string.IsNullOrEmpty(Model.GIAI) && Model.IsTrackable && !Model.IsTemplate;
        }

        private void AssignGIAICode()
        {
            if (!CanAssignGIAICode())
            {
                throw new InvalidOperationException();
            }

            FindNextAvailableGIAICode();
        }

        private void FindNextAvailableGIAICode()
        {
            var request = new GetNextGIAICodeRequest();
            this.DataService.DispatchRequest<GetNextGIAICodeRequest, ScanCodeResponse>(request, (response) =>
            {
                if (response.IsSuccess)
                {
                    GIAICodeUpdate(response.ScanCode);
                }
                else
                {
                    RaiseNotificationRequest("Unable to auto allocate GIAI Code", "The System is not able to auto allocate a GIAI Code at this time");
                }
            });
        }

        private void GIAICodeUpdate(string ScanCode)
        {
            this.Model.GIAI = ScanCode;
            this.RaisePropertyChanged(() => this.GIAI);
            // Because GIAI is no longer empty, this re-query disables the assign command.
            this._assignGIAICodeCommand.RaiseCanExecuteChanged();
        }

        private void ClearSelection(string obj)
        {
            // The argument names the field to clear, and an unrecognised name does nothing.
            // "PackItemSizeId" clears all three size ids (instrument, limited-use and implant) at
            // once. The other names each clear the single matching property.
            switch (obj)
            {
                case "SpecialityId":
                    {
                        this.SpecialityId = null;
                        break;
                    }

                case "PackItemSizeId":
                    {
                        this.InstrumentPackItemSizeId = null;
                        this.LimitedUsePackItemSizeId = null;
                        this.ImplantPackItemSizeId = null;
                        break;
                    }

                case "PackModelId":
                    {
                        this.PackModelId = null;
                        break;
                    }

                case "PackManufacturerId":
                    {
                        this.PackManufacturerId = null;
                        break;
                    }

                case "PackCategoryId":
                    {
                        this.PackCategoryId = null;
                        break;
                    }

                case "TheatreItemGroupId":
                    {
                        this.TheatreItemGroupId = null;
                        break;
                    }

                case "ShelfLifeOverride":
                    {
                        this.ShelfLifeOverride = null;
                        break;
                    }

                case "SupplierId":
                    {
                        this.SupplierId = null;
                        break;
                    }

                case "PackWasherProgramTypeId":
                    {
                        this.PackWasherProgramTypeId = null;
                        break;
                    }

                case "SecondarySterileMethodId":
                    {
                        this.SecondarySterileMethodId = null;
                        break;
                    }

                case "PackAutoclaveProgramTypeId":
                    {
                        this.PackAutoclaveProgramTypeId = null;
                        break;
                    }
            }
        }

        private void DoNothing()
        {

        }

        /// <summary>
        /// If the secondary method equals the primary, it is cleared first so that the same method
        /// is not selected twice.
        /// </summary>
        private void CheckSecondarySterileMethod()
        {
            if (this.SecondarySterileMethodId != null && PackSterileMethodId == this.SecondarySterileMethodId)
            {
                this.SecondarySterileMethodId = null;
            }
            // A secondary method is allowed only when a primary is set and that primary's name is
            // not HighTempEO. A primary id missing from PackSterileMethods falls back to
            // HighTempEO through the ?? operator, so it also disallows a secondary.
            IsSecondarySterileMethodAllowed = PackSterileMethodId.HasValue && ((PackSterileMethods.FirstOrDefault(x => x.Id == PackSterileMethodId)?.Name ?? LookupNameEnum.HighTempEO) != LookupNameEnum.HighTempEO);

            // The rebuilt list leaves out HighTempEO and the current primary. For example, with
            // primary id 5 the list holds every non-HighTempEO method except id 5.
            SecondarySterileMethods = new ObservableCollection<LookupHeaderDTO>(PackSterileMethods.Where(x => x.Name != LookupNameEnum.HighTempEO && x.Id != PackSterileMethodId));
        }
        /// <summary>
        /// SetFocus keeps this flag and IsDescriptionFocused opposite to each other, so only one
        /// focus target is active at a time.
        /// </summary>
        public bool IsDefaultFocused
        {
            get { return _isDefaultFocused; }
            set
            {
                if (_isDefaultFocused != value)
                {
                    _isDefaultFocused = value;
                    this.RaisePropertyChanged(() => this.IsDefaultFocused);
                }
            }
        }
        public bool IsDescriptionFocused
        {
            get { return _isDescriptionFocused; }
            set
            {
                if (_isDescriptionFocused != value)
                {
                    _isDescriptionFocused = value;
                    this.RaisePropertyChanged(() => this.IsDescriptionFocused);
                }
            }
        }
        /// <summary>
        /// Any field name other than "Description" returns focus to the default target.
        /// </summary>
        private void SetFocus(string field)
        {
            if (field == "Description")
            {
                IsDefaultFocused = false;
                IsDescriptionFocused = true;
            }
            else
            {
                IsDefaultFocused = true;
                IsDescriptionFocused = false;
            }

        }
        /// <summary>
        /// Joins the edited day and hour fields back into hours on Model. For example, 2 days and 3
        /// hours give an SLAPeriod of 51. A missing or zero period, or an item that is not
        /// trackable, clears all four SLA values together.
        /// </summary>
        private void SetSLASettings()
        {
            if (Model == null)
                return;
            if (Model.IsTrackable)
            {
                Model.SLAPeriod = ConvertSLAPeriodToHours(_SLADays, _SLAHours);
                Model.SLAPriorityPeriod = ConvertSLAPeriodToHours(_SLAPriorityDays, _SLAPriorityHours);
                if (!Model.SLAPeriod.HasValue || Model.SLAPeriod.Value == 0)
                {
                    Model.SLAPeriod = null;
                    Model.SLAPriorityPeriod = null;
                    Model.SLABreachTime = null;
                    Model.SLASetPriority = null;
                }
            }
            else
            {
                Model.SLAPeriod = null;
                Model.SLAPriorityPeriod = null;
                Model.SLABreachTime = null;
                Model.SLASetPriority = null;
            }
        }

        /// <summary>
        /// Both values present gives days*24+hours, only days gives days*24, only hours gives hours
        /// unchanged, and neither gives null. For example, days=1 with hours=null gives 24.
        /// </summary>
        private int? ConvertSLAPeriodToHours(int? days, int? hours)
        {
            if (days != null && hours != null)
            {
                var dayHours = days * 24;
                if (dayHours != null && hours != null)
                    return (dayHours + hours);
                else
                    return null;
            }
            else if (days != null)
            {
                if (days != null)
                    return (days * 24);
                else
                    return null;
            }
            else if (hours != null)
                return hours;
            else
                return null;
        }

        /// <summary>
        /// Splits the stored hour totals by integer division and remainder, so 51 becomes 2 days
        /// and 3 hours. A missing total becomes 0 days and 0 hours, which SetSLASettings turns back
        /// into null because the combined period is zero.
        /// </summary>
        private void GetSLASettings()
        {
            if (Model == null)
                return;
            if (Model.SLAPeriod.HasValue)
            {
                _SLADays = Model.SLAPeriod / 24;
                _SLAHours = Model.SLAPeriod % 24;
            }
            else
            {
                _SLADays = 0;
                _SLAHours = 0;
            }
            if (Model.SLAPriorityPeriod.HasValue)
            {
                _SLAPriorityDays = Model.SLAPriorityPeriod / 24;
                _SLAPriorityHours = Model.SLAPriorityPeriod % 24;
            }
            else
            {
                _SLAPriorityDays = 0;
                _SLAPriorityHours = 0;
            }
            // A null priority flag defaults to false and a null breach time to 0, so bound fields
            // always show a value.
            if (!Model.SLASetPriority.HasValue)
                Model.SLASetPriority = false;

            if (!Model.SLABreachTime.HasValue)
                Model.SLABreachTime = 0;

            // An empty property name signals that every property changed. This refreshes bindings
            // whose backing fields were set directly above without their own notifications.
            this.RaisePropertyChanged(string.Empty);

        }

        private void ReturnToContents()
        {
            GoBack();
        }

        private void LeavePending()
        {
            // Only after confirmation are the SLA fields joined and the stock-total choice copied
            // into Model. This ensures the DTO saved to the workstation holds the current edits
            // before the screen closes. Cancelling changes nothing.
            RaiseConfirmInteractionRequest("Leave Pending", "This will close the screen and store the details" + Environment.NewLine +
                                                    "entered for the next time you enter this screen." + Environment.NewLine + Environment.NewLine +
                                                    "Are you sure you want to do this?", (confirmed) =>
                                                    {
                                                        if (confirmed)
                                                        {
                                                            SetSLASettings();
                                                            Model.IncludeStockInRating = IsIncludeStockTotal;
                                                            _inventoryLeavePendingService.SaveDTOToWorkstation(Model);
                                                            GoBack();
                                                        }
                                                    });
        }
        /// <summary>
        /// This runs only in version-viewing mode. The response entity replaces Model entirely, and
        /// SetViewValues then refreshes the view from it.
        /// </summary>
        private void GetPackVerionRecord(Guid id)
        {
            if (_isViewVersion)
            {
                DataService.DispatchRequest<GetPackVersionRequest, PackResponse>(new GetPackVersionRequest { EntityId = id }, response =>
                {
                    Model = response.Entity;
                    SetViewValues();
                    // Both navigation commands depend on the newly loaded model's version links,
                    // so their state is re-queried after the load.
                    _viewNextVersionCommand.RaiseCanExecuteChanged();
                    _viewPreviousVersionCommand.RaiseCanExecuteChanged();
                });
            }
        }
        private bool CanViewPreviousVersion()
        {
            // A previous version can be shown only while in version-viewing mode and when the
            // loaded model links to a previous detail id.
            return Model != null && Model.PreviousPackDetailId.HasValue && _isViewVersion;
        }
        private void ViewPreviousVersion()
        {
            // Unlike the alert and code commands, this handler returns silently instead of
            // throwing when it is not allowed.
            if (!CanViewPreviousVersion())
                return;
            GetPackVerionRecord((Model.PreviousPackDetailId.Value));
        }
    }
    #endregion Private Implementation
}

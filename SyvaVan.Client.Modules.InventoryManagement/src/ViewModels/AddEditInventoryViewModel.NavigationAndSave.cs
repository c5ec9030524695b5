/*
 * Drives the add, edit, clone and version-view flows of a pack record editor and routes its save.
 * OnNavigatedToView resets the mode flags, reads FromFunction and the other navigation parameters,
 * then hands off to the base navigation, which leads to either the adding path (default model and
 * pending-pack recovery) or the editing path (region-context pack, version record, or server fetch
 * with optional cloning). SetEditingValues and SetViewValues then derive ownership, versioning and
 * complexity state from the loaded Model. On save, empty codes become null, add requests go
 * straight to the server, and edit requests first pass through an owner-site code prompt and a
 * versioning prompt.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using PackFullDTO = SyvaVan.Common.TransferObjects.Inventory.PackFullDTO;

#endregion

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public sealed partial class AddEditInventoryViewModel : AddEditRecordViewModel<PackFullDTO>, IAddEditInventoryViewModel, IPackItemTypeDependent
    {
        /// <summary>
        /// Moving to the next version needs three things: a loaded Model, a NextPackDetailId on it,
        /// and version-view mode (set only when FromFunction is "VersionManagement"). With no next
        /// id, the result is false whatever the mode.
        /// </summary>
        private bool CanViewNextVersion()
        {
            if (Model != null)
            {
                if (Model.NextPackDetailId == null)
                {
                    return false;
                }
                return _isViewVersion;
            }
            return false;
        }

        /// <summary>
        /// Rechecks the guard before acting, so the cast of NextPackDetailId to Guid below only
        /// runs when that id is known to be non-null.
        /// </summary>
        private void ViewNextVersion()
        {
            if (!CanViewNextVersion())
            {
                return;
            }
            GetPackVerionRecord((Guid)Model.NextPackDetailId);
        }

        /// <summary>
        /// Built from the Model's own counters. For example, VersionNo 2 and NumberOfVersions 5
        /// give "Version 2 of 5".
        /// </summary>
        public string VersionNumber
        {
            get { return "Version " + Model.VersionNo + " of " + Model.NumberOfVersions; }
        }

        /// <summary>
        /// Warns when the user code does not start with the default transfer point's code, and
        /// shows that code as the user code watermark. Nothing happens when no default transfer
        /// point is set, it is not in TransferPoints, or its code is blank.
        /// </summary>
        private void TransferPointUserCodePrefixCheck()
        {
            if (DefaultTransferPointId != Guid.Empty)
            {
                ForeignKeyItemWithCode transferPoint =
                TransferPoints.FirstOrDefault(x => x.Id == DefaultTransferPointId);

                if (transferPoint != null)
                    if (!string.IsNullOrWhiteSpace(transferPoint.Code))
                    {
                        // A blank user code raises no notice, but the watermark below is still
                        // set, so an empty field shows the expected prefix.
                        if (!string.IsNullOrWhiteSpace(UserCode))
                        {
                            // StartsWith here uses the current culture and is case-sensitive. For
                            // example, prefix "AB" with user code "ab01" still raises the notice.
                            if (!UserCode.StartsWith(transferPoint.Code))
                            {
                                var sb = new StringBuilder();
                                sb.AppendFormat("Selected transfer point has a user code prefix of:{0}{0}{1}{0}{0}", Environment.NewLine, transferPoint.Code);
                                sb.Append("Please review the current user code to ensure it meets your requirements.");

                                RaiseNotificationRequest("Transfer Point User Code Prefix Check", sb.ToString());
                            }
                        }

                        //Set watermark
                        UserCodeWatermark = transferPoint.Code;
                    }
            }
        }

        #region Views

        /// <summary>
        /// Every mode flag is reset to its default here, so a setting from a previous navigation
        /// (clone, version view, return to contents) cannot leak into this one. The FromFunction
        /// switch then overrides only the flags for that mode.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _isCreateSingleItem = false;
            _isClonePack = false;
            _isSLAVisible = AuthorizationService.IsComplianceModuleLicenced;
            _isReturnToContents = false;
            _isViewVersion = false;
            _isLeavePendingVisible = false;
            _isPropertiesVisible = true;
            _isSaveButtonVisible = true;
            _isCancelButtonVisible = true;

            // A non-empty PackItemId switches the screen into "create single from stock" mode.
            // Guid.Parse throws if the value is not a valid GUID.
            var packItemId = navigationContext.Parameters["PackItemId"];
            if (!string.IsNullOrWhiteSpace(packItemId))
            {
                _isCreateSingleItem = true;
                _packItemId = Guid.Parse(packItemId);
            }

            _fromFunction = GetValueFromContext("FromFunction");
            // A FromFunction value that matches no case, including none at all, keeps the defaults
            // above: properties, save and cancel all visible.
            switch (_fromFunction)
            {
                // When the user comes back from the contents screen, the pack is taken from the
                // region context rather than reloaded, and the screen's own save and cancel are
                // hidden.
                case "InventoryDetail":
                    _packFromContext = GetDataFromRegionContext<PackFullDTO>();
                    _isReturnToContents = true;

                    _isCancelButtonVisible = false;
                    _isSaveButtonVisible = false;

                    // The two versioning warnings are mutually exclusive. A pack that needs
                    // versioning warns on any property change; otherwise only a contents change
                    // warns.
                    if (_packFromContext.IsVersioningRequired)
                    {
                        _isVersioningContentsChange = false;
                        _isVersioningAnyProperty = true;
                    }
                    else
                    {
                        _isVersioningContentsChange = true;
                        _isVersioningAnyProperty = false;
                    }
                    break;

                case "ApproveLoanKitClone":
                    _isPropertiesVisible = false;
                    _isClonePack = true;
                    break;

                case "ApproveLoanKit":
                    _isPropertiesVisible = false;
                    break;

                case "EditLoanKit":
                    _isPropertiesVisible = false;
                    break;

                case "VersionManagement":
                    _isViewVersion = true;
                    _isPropertiesVisible = false;
                    _isSaveButtonVisible = false;
                    break;
            }

            // Cleared here and only ever set to true by SetEditingValues, so the value reflects
            // only the pack loaded by this navigation.
            _anyExistingGIAICodes = false;

            //cache the setting to a property because this is fired multiple times during edit
            _registrationBodyLabelText = _settingsService.GetStringSetting(SettingEnum.RegistrationBodyLabelText);

            // The backing fields above were assigned directly, bypassing property setters, so each
            // bound property is announced by hand for the view to refresh.
            RaisePropertyChanged(() => RegistrationBodyLabelText);
            RaisePropertyChanged(() => IsReturnToContents);
            RaisePropertyChanged(() => IsViewVersion);
            RaisePropertyChanged(() => CanEditSet);
            RaisePropertyChanged(() => IsLeavePendingVisible);
            RaisePropertyChanged(() => IsSaveButtonVisible);
            RaisePropertyChanged(() => IsCancelButtonVisible);
            RaisePropertyChanged(() => IsPropertiesVisible);
            RaisePropertyChanged(() => IsVersioningContentsChange);
            RaisePropertyChanged(() => IsVersioningAnyProperty);

            _packTransferpointId = Guid.Empty;
            if (navigationContext.Parameters["TransferPointId"] != null)
            {
                // A missing or empty parameter leaves _packTransferpointId empty, so no value from
                // an earlier navigation carries over.
                if (navigationContext.Parameters["TransferPointId"] != string.Empty)
                {
                    _packTransferpointId = Guid.Parse(navigationContext.Parameters["TransferPointId"]);
                }
            }

            // The caller's callback is wrapped so that the save command's can-execute state is
            // refreshed once the base navigation finishes, before control returns to the caller.
            base.OnNavigatedToView(navigationContext, () =>
            {
                SaveCommandCanExecuteChanged();

                callback();
            });
        }

        /// <summary>
        /// Sets up the add path on top of the base defaults. It applies loan-kit specifics, titles,
        /// complexity and SLA defaults, hooks alerts, and offers to restore a pack saved by a
        /// leave-pending.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            // Only the "ApproveLoanKit" entry hides leave-pending. Clearing _fromFunction
            // afterwards means a later add that carries no FromFunction shows it again.
            if (_fromFunction == "ApproveLoanKit")
            {
                //Set the default transfer point to the workstation's transfer point
                if (AuthorizationService.WorkstationTransferPointId != null)
                {
                    Model.DefaultTransferPointId =
                        (Guid)AuthorizationService.WorkstationTransferPointId;
                }

                //Set loan status
                Model.LoanStatus = PackLoanStatusEnum.OpenStock;

                _fromFunction = "";  //reset so that next time leave pending is visible
            }
            else
            {
                _isLeavePendingVisible = true;
                RaisePropertyChanged(() => IsLeavePendingVisible);
            }

            // Properties are hidden on every add, whatever the FromFunction case set earlier.
            _isPropertiesVisible = false;
            RaisePropertyChanged(() => IsPropertiesVisible);

            string description = GetValueFromContext("Description");
            if (!string.IsNullOrWhiteSpace(description))
            {
                Description = description;
            }

            Title = "Create Tray Set";

            // The single-item title replaces the tray set title set just above, so order matters
            // here.
            if (_isCreateSingleItem)
            {
                InitCreateSingle(_packItemId);
                Title = "Create Single from Stock";
            }

            // A new pack is always treated as owned by this site, which CanSave relies on.
            _isOwnerSite = true;

            //Set default values for Complexity
            IsIncludeStockTotal = false;
            IsPackValueOnly = true;

            //Set default values for SLA
            GetSLASettings();

            //Handle alert updates from service
            EventAggregator.GetEvent<CompositePresentationEvent<PackAlertDTO>>().Subscribe(UpdateAlerts);
            InitAlerts();

            //Check for saved Pack on workstation - from a leave pending
            if (_inventoryLeavePendingService.DoesWorkstationHaveDTO())
            {
                // The pending pack is only loaded once the user confirms. Declining deletes it
                // from the workstation, so the prompt will not return. A confirmed load that
                // yields null leaves the default model untouched.
                RaiseConfirmInteractionRequest("Pending Pack", string.Concat("There are pack details pending completion.", Environment.NewLine, Environment.NewLine, "Do you want to load these details?"),
                    confirmed =>
                    {
                        if (confirmed)
                        {
                            PackFullDTO savedPack = _inventoryLeavePendingService.LoadDTOFromWorkstation();
                            if (savedPack != null)
                            {
                                //Set new DTO and get Sla
                                Model = savedPack;
                                // SLA values are re-read because the whole Model was replaced by
                                // the restored pack.
                                GetSLASettings();

                                //Set Complexity values
                                IsPackValueOnly = !Model.IncludeStockInRating;
                                IsIncludeStockTotal = Model.IncludeStockInRating;
                                RaisePropertyChanged(() => IsPackValueOnly);
                                RaisePropertyChanged(() => IsIncludeStockTotal);

                                //Dont call SetTotalStockComplexity, will be called before save.
                            }
                        }
                        else
                        {
                            //reject triggered, delete Pack from disk.
                            _inventoryLeavePendingService.RemoveDTOFromWorkstation();
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Builds a fresh pack with standard temperature, standard priority, trackable, zero stock
        /// values, empty collections and zero SLA values. DefaultTransferPointId takes
        /// _packTransferpointId, which OnNavigatedToView fills before handing off to the base
        /// navigation.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new PackFullDTO
            {
                Product = DefaultProductCode,

                Temp = (int)_settingsService.GetNumberSetting(SettingEnum.StandardTemperature),
                TraySMV = null,
                TrayCost = null,
                StockSMV = 0,
                StockCost = 0,
                IsTrackable = true,
                CurrentPackPriority = PackPriorityEnum.Standard,
                Comments = new List<PackCommentDTO>(),
                Alerts = new List<PackAlertDTO>(),
                Items = new List<PackItemDTO>(),

                IsPackingSkipped = default(bool?),
                IsCEMarkPrinted = default(bool?),
                IsSingleUsePrinted = default(bool?),
                IsPatientIdRequired = default(bool?),

                //Set default values for SLA - Internal Settings
                SLASetPriority = false,
                SLABreachTime = 0,
                SLAPeriod = 0,
                SLAPriorityPeriod = 0,

                //Set default values for Complexity
                ComplexityRating = 1,
                IncludeStockInRating = false,

                //Set default owner site, viewing only
                OwnerSiteId = AuthorizationService.DefaultSiteLocationId,

                //Set the default transfer point (if present)
                DefaultTransferPointId = _packTransferpointId
            };

            // Each label count below follows one rule. If its "NoSuppress" setting is true, the
            // count is left null; otherwise it is the configured number cast to int. For example,
            // with CheckListNoSuppress false and a checklist setting of 2, NoOfCheckLists becomes
            // 2.
            if (SettingService.GetBooleanSetting(SettingEnum.CheckListNoSuppress))
            {
                Model.NoOfCheckLists = null;
            }
            else
            {
                Model.NoOfCheckLists = (int)_settingsService.GetNumberSetting(SettingEnum.NumberofChecklistPrintsonPack);
            }

            if (SettingService.GetBooleanSetting(SettingEnum.MainIDNoSuppress))
            {
                Model.NoOfMainLabels = null;
            }
            else
            {
                Model.NoOfMainLabels = (int)_settingsService.GetNumberSetting(SettingEnum.NumberofMainIDLabelsonPack);
            }

            if (SettingService.GetBooleanSetting(SettingEnum.ContentsListNoSuppress))
            {
                Model.NoOfSecondaryLabels = null;
            }
            else
            {
                Model.NoOfSecondaryLabels = (int)_settingsService.GetNumberSetting(SettingEnum.NumberofContentsListLabelsonPack);
            }

            if (SettingService.GetBooleanSetting(SettingEnum.LabelTypeHeavyNoSuppress))
            {
                Model.NoOfHeavyLabels = null;
            }
            else
            {
                Model.NoOfHeavyLabels = (int)_settingsService.GetNumberSetting(SettingEnum.NumberofHeavyLabelsonPack);
            }

            if (SettingService.GetBooleanSetting(SettingEnum.HighPriorityFlagsNoSuppress))
            {
                Model.NoOfPriorityLabels = null;
            }
            else
            {
                Model.NoOfPriorityLabels = (int)_settingsService.GetNumberSetting(SettingEnum.NumberofHighPriorityFlagsonPack);
            }

            if (SettingService.GetBooleanSetting(SettingEnum.MissingItemsNoSuppress))
            {
                Model.NoOfMissingItemsLabels = null;
            }
            else
            {
                Model.NoOfMissingItemsLabels = (int)_settingsService.GetNumberSetting(SettingEnum.NumberofMissingItemsFlagsonPack);
            }

            if (SettingService.GetBooleanSetting(SettingEnum.LabelTypeFreeformatNoSuppress))
            {
                Model.NoOfFreeFormatLabels = null;
            }
            else
            {
                Model.NoOfFreeFormatLabels = (int)_settingsService.GetNumberSetting(SettingEnum.NumberofFreeformatLabelsonPack);
            }

            //Flags for versioning warnings
            IsVersioningContentsChange = true;
            // The flags go through their properties here, unlike in OnNavigatedToView, so a change
            // notice is raised for each one.
            IsVersioningAnyProperty = false;

            //Backup of original value to reset when selected property has been changed and then reverted.
            _originalOwnerSiteId = Model.OwnerSiteId;

            // Lookups are initialised after the model exists, since they may read from it.
            InitDefaultLookups();
        }

        /// <summary>
        /// The edit path has three sources for the Model: the pack handed over in the region
        /// context, a specific version record, or a fresh server fetch that may be turned into a
        /// clone. Each source calls callback once its Model is set.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Tray Set";

            EventAggregator.GetEvent<CompositePresentationEvent<PackAlertDTO>>().Subscribe(UpdateAlerts);

            // This branch makes no server call, so any unsaved changes in the handed-over pack are
            // kept.
            if (_isReturnToContents)
            {
                Model = _packFromContext;
                SetEditingValues();
                callback();
            }
            else if (_isViewVersion)
            {
                Title = "View Tray Set Versions";

                // The version view does not call SetEditingValues here. It relies on
                // GetPackVerionRecord to populate the Model.
                GetPackVerionRecord(id);

                callback();
            }
            else
            {
                // The callback only runs inside the response handler, so navigation finishes after
                // the pack has arrived.
                DataService.DispatchRequest(new GetPackRequest { EntityId = id }, (PackResponse response) =>
                {
                    if (_isClonePack)
                    {
                        Title = "Create Tray Set";

                        // The fetched pack becomes the basis of a new record. CreateClonePack also
                        // turns IsEditing off, so a later save takes the add path.
                        Model = CreateClonePack(response.Entity);
                    }
                    else
                    {
                        Model = response.Entity;
                    }

                    SetEditingValues();

                    callback();
                });
            }
        }

        /// <summary>
        /// Derives edit-time state from the loaded Model: ownership, GIAI presence, versioning
        /// warnings and the original values used to detect a revert. It then refreshes the view.
        /// </summary>
        private void SetEditingValues()
        {
            if (Model == null)
            {
                return;
            }

            //Checks so that Set Content and IsTrackable can be blocked when not owner site.
            if (Model.OwnerSiteId == AuthorizationService.DefaultSiteLocationId)
            {
                // Matches the pack's owner site against the user's default site. Only the owner
                // site may edit set content and tracking, and CanSave checks this flag.
                _isOwnerSite = true;
            }
            else
            {
                _isOwnerSite = false;
            }

            //Flag for can update statuses without versioning.
            if (Model.Items != null)
            {
                // One item with a non-blank GIAI is enough to set the flag. A null Items list
                // leaves it false.
                if (Model.Items.Any(x => !string.IsNullOrWhiteSpace(x.GIAI)))
                {
                    _anyExistingGIAICodes = true;
                }
            }

            //Flags for versioning warnings
            if (Model.IsVersioningRequired)
            {
                _isVersioningContentsChange = false;
                _isVersioningAnyProperty = true;
            }
            else
            {
                _isVersioningContentsChange = true;
                _isVersioningAnyProperty = false;
            }

            //Backup of original values to reset when selected property has been changed and then reverted.
            _originalPackTrackingStatus = Model.IsTrackable;
            _originalOwnerSiteId = Model.OwnerSiteId;

            //Last in set values
            SetViewValues();
        }

        /// <summary>
        /// Refreshes everything the view shows from the Model: alerts, visibility, SLA and
        /// complexity. It reads Model.IncludeStockInRating without a null check, so it must only
        /// run once a Model is loaded.
        /// </summary>
        private void SetViewValues()
        {
            InitAlerts();

            //Set visibility of UI elements
            RaisePropertyChanged(() => IsRecordScopeVisible);
            RaisePropertyChanged(() => IsLoanSet);        //force this to be reevaluated
            RaisePropertyChanged(() => IsVersioningContentsChange);
            RaisePropertyChanged(() => IsVersioningAnyProperty);

            GetSLASettings();

            //Set default values for Complexity
            IsPackValueOnly = !Model.IncludeStockInRating;
            // The two complexity options are opposites. For example, IncludeStockInRating true
            // gives IsIncludeStockTotal true and IsPackValueOnly false.
            IsIncludeStockTotal = Model.IncludeStockInRating;

            //Want to call this when visible,
            //but it also, calls SetStockComplexity when not visible (but is available in DTO for server)
            SetTotalStockComplexity();
        }

        /// <summary>
        /// Turns the fetched pack into an unsaved copy by changing the passed object itself and
        /// returning it. It marks the copy as a clone of the original PackId, clears its ids and
        /// codes, moves it to the user's site, and keeps only some of its alerts.
        /// </summary>
        private PackFullDTO CreateClonePack(PackFullDTO pack)
        {
            IsEditing = false;
            pack.IsCloneRequired = true;
            // The original PackId is recorded before it is cleared just below. Reversing these two
            // steps would store Guid.Empty.
            pack.OriginalPackId = pack.PackId;

            if (_fromFunction == "ApproveLoanKitClone")
            {
                pack.LoanStatus = PackLoanStatusEnum.OpenStock;
            }

            // Empty ids make the server treat the save as a new record.
            pack.Id = Guid.Empty;
            pack.PackId = Guid.Empty;

            //Set the new transfer point (if present)
            if (_packTransferpointId != Guid.Empty)
            {
                // The cost centre is cleared along with the transfer point change, since the old
                // one belonged to the previous transfer point. Without a new transfer point, both
                // are kept as they were.
                pack.DefaultTransferPointId = _packTransferpointId;
                pack.DefaultTransferPointCostCentreId = Guid.Empty;
            }

            //Set the new pack codes (if present)
            pack.CurrentPackPriority = PackPriorityEnum.Standard;
            // Unique, user, GIAI and alternative codes are all cleared, so the clone does not
            // repeat the original's codes.
            pack.UniqueCode = null;
            pack.UserCode = null;
            pack.GIAI = null;
            pack.AltCode = null;

            pack.OwnerSiteId = AuthorizationService.DefaultSiteLocationId;

            //Remove old Inactive Alerts, PackAlertTypeEnum:
            //I.e. if the alert was resolved in original pack, dont copy to clone.
            var activeAlerts = new List<PackAlertDTO>();
            // An alert is carried over only if it is active and its type is not Normal,
            // Information, Caution or Warning. For example, an active Warning alert is dropped.
            foreach (var alert in pack.Alerts.Where(x => x.IsActiveEvent)) //skip lookups
            {
                if ((alert.AlertType == PackAlertTypeEnum.Normal) || (alert.AlertType == PackAlertTypeEnum.Information) || (alert.AlertType == PackAlertTypeEnum.Caution) ||
                    (alert.AlertType == PackAlertTypeEnum.Warning))
                {
                    continue;
                }
                activeAlerts.Add(alert);
            }
            pack.Alerts = activeAlerts;

            return pack;
        }

        /// <summary>
        /// Rebuilds the screen's alert list from Model.Alerts using the same type filter as
        /// cloning, but without the active check. Clearing first means repeated calls do not add
        /// duplicates.
        /// </summary>
        private void InitAlerts()
        {
            _alerts.Clear();

            //Only include very important alerts for individual packs
            foreach (var alert in Model.Alerts)
            {
                if ((alert.AlertType == PackAlertTypeEnum.Normal) || 
                    (alert.AlertType == PackAlertTypeEnum.Information) || 
                    (alert.AlertType == PackAlertTypeEnum.Caution) ||
                    (alert.AlertType == PackAlertTypeEnum.Warning))
                {
                    continue;
                }
                _alerts.Add(alert);
            }

            // The add-alert command may depend on the alert list, so its can-execute state is
            // refreshed after the list changes.
            _addAlertCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Creating a single item from stock takes precedence over the add or edit permission.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            if (_isCreateSingleItem)
            {
                return PermissionEnum.AddSingleItemFromStock;
            }

            return !IsEditing ? PermissionEnum.Add : PermissionEnum.Edit;
        }

        /// <summary>
        /// Saving needs a Model. It also needs either a loan set, or a pack owned by this site
        /// whose loan status is not BadgeStock, and CanEditSet must not be false. Only then do the
        /// base checks run. For example, a non-loan pack owned elsewhere is refused straight away.
        /// </summary>
        public override bool CanSave()
        {
            if (Model == null)
            {
                return false;
            }

            if (IsLoanSet || (_isOwnerSite && Model.LoanStatus != PackLoanStatusEnum.BadgeStock))
            {
                if (CanEditSet == false)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return base.CanSave();
        }

        /// <summary>
        /// Blank GIAI and user codes are sent as null rather than empty strings before the base
        /// save runs.
        /// </summary>
        public override void Save()
        {
            //Fix for UI pushing empty string instead of null
            if (string.IsNullOrEmpty(Model.GIAI))
            {
                Model.GIAI = null;
            }
            //Fix for UI pushing empty string instead of null
            if (string.IsNullOrEmpty(Model.UserCode))
            {
                Model.UserCode = null;
            }

            base.Save();
        }

        /// <summary>
        /// Writes the SLA settings into the Model and clears the change-tracking text. It then
        /// sends edits through the owner-site and versioning checks, while adds are saved directly
        /// with versioning turned off.
        /// </summary>
        protected override void DispatchSaveRequest(Action<PackFullDTO> onSaved)
        {
            SetSLASettings();

            Model.ChangeRequestedBy = string.Empty;
            Model.ChangeImplementedBy = string.Empty;
            Model.ChangeReason = string.Empty;

            if (IsEditing)
            {
                DispatchEditCheck(onSaved);
            }
            else
            {
                Model.IsEditingPackItems = false;
                Model.IsNewVersionRequired = false;

                if (_isCreateSingleItem)
                {
                    // _singleItem is added only at save time, so the pack's item list does not
                    // show it beforehand. A retried save does not add it a second time.
                    if (!Model.Items.Contains(_singleItem))
                    {
                        Model.Items.Add(_singleItem);
                    }
                    Model.IsCreatingSingleFromStock = true;
                }

                PerformSaveRequest(onSaved);
            }
        }

        /// <summary>
        /// Every edit ends with a versioning prompt whose answer sets IsNewVersionRequired before
        /// saving. When the owner site has changed and the derived code differs, the user is first
        /// asked whether to change the code.
        /// </summary>
        private void DispatchEditCheck(Action<PackFullDTO> onSaved)
        {
            if (Model.OwnerSiteId != _originalOwnerSiteId)
            {
                var packLocation = _ownerSiteLocations.First(x => x.Id == Model.OwnerSiteId);

                // The new code is the new site's prefix followed by the core code. For example,
                // prefix "AB" with core code "123" gives "AB123", and a null prefix gives just
                // "123".
                var newCode = packLocation.Code == null ? Model.CoreCode : packLocation.Code + Model.CoreCode;

                if (Model.UniqueCode != newCode)
                {
                    // This call returns its response directly and is read before the prompt is
                    // built. It checks whether the new code is already taken.
                    var scanResponse = DataService.DispatchRequest<CheckScanCodeRequest, ScanCodeResponse>(new CheckScanCodeRequest { ScanCode = newCode });

                    var sb = new StringBuilder();
                    sb.AppendFormat("The Item's Owner Site has changed.{0}{0}The new site has a different code prefix from the current site.", Environment.NewLine);
                    sb.AppendFormat("{0}{0}You may change the Item's code to reflect the new sites prefix.", Environment.NewLine);

                    //Check to see if code is already in use
                    if ((scanResponse != null) && (scanResponse.EntityId != Guid.Empty) && (scanResponse.EntityId != Model.PackId))
                    //need this addtl check because code will return the current pack if nothing has changed
                    {
                        sb.AppendFormat("{0}{0}There is already an Item using code {1}.{0}{0}Do you want to amend the code to reflect the new owner site?", Environment.NewLine, newCode);
                        sb.AppendFormat("{0}{0}This will result in the existing code also being changed to ensure it remains unique.", Environment.NewLine);
                    }
                    else
                    {
                        sb.AppendFormat("{0}{0}There is no existing Item using code {1}.{0}{0}Do you want to amend the code to reflect the new owner site?", Environment.NewLine, newCode);
                    }

                    var title = string.Format("Owner Site Changed for {0}", Model.UniqueCode);

                    RaiseConfirmInteractionRequest(title, sb.ToString(), "Change", "Keep",
                        confirmed =>
                        {
                            // "Change" asks the server to update the unique code, while "Keep"
                            // leaves it as it is. Either answer goes on to the versioning prompt.
                            Model.UpdateUniqueCode = confirmed;

                            //Versioning check
                            RaiseVersioningRequest(newVersionRequired =>
                            {
                                Model.IsEditingPackItems = true;
                                Model.IsNewVersionRequired = newVersionRequired;

                                PerformSaveRequest(onSaved);
                            });
                        });
                }
                else
                {
                    //Versioning check
                    RaiseVersioningRequest(newVersionRequired =>
                    {
                        Model.IsEditingPackItems = true;
                        Model.IsNewVersionRequired = newVersionRequired;

                        PerformSaveRequest(onSaved);
                    });
                }
            }
            else
            {
                //Versioning check
                RaiseVersioningRequest(newVersionRequired =>
                {
                    Model.IsEditingPackItems = true;
                    Model.IsNewVersionRequired = newVersionRequired;

                    PerformSaveRequest(onSaved);
                });
            }
        }

        /// <summary>
        /// Sends the whole Model and passes the saved entity from the response to onSaved.
        /// </summary>
        private void PerformSaveRequest(Action<PackFullDTO> onSaved)
        {
            DataService.DispatchRequest(new SavePackRequest { Entity = Model }, (PackResponse response) => onSaved(response.Entity));
        }
        #endregion
    }
}

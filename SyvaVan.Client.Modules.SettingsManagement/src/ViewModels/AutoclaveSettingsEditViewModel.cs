/*
 * Lets a user view and edit a site's Autoclave group of settings: on navigation it requests the
 * group from the data service, wraps the returned SiteSettingsUpdateDTO in the nested
 * SettingsViewModel, and binds the view to that wrapper's flat properties. The wrapper's
 * constructor copies each recognised SettingDTO value into a typed property, and UpdateBaseModel
 * copies the properties back into the same SettingDTO instances, flagging each one whose value
 * differs. Save writes back first, then requires at least one of the three Autoclave failure
 * destinations to be on before letting the base save continue. DispatchSaveRequest sends the DTO
 * only when some setting carries an IsChanged flag. The outer Model and Setting.Model start out as
 * the same object, so edits made through the wrapper are what gets sent.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using Infrastructure.Services;
    using Infrastructure.ViewModels;
    using Common.Enums;
    using Common.Requests.Core;
    using Common.Responses.Core;
    using Common.TransferObjects.Core;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.ViewModel;
    using System;

    /// <summary>
    /// Exported through MEF under its interface; KeepAlive = false tells Prism to remove this
    /// instance from its region when navigation moves away, so returning to the screen does not
    /// find it still sitting in the region.
    /// </summary>
    [Export(typeof (IAutoclaveSettingsEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    internal class AutoclaveSettingsEditViewModel
        : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IAutoclaveSettingsEditViewModel
    {
        #region Fields

        /// <summary>
        /// Wrapper over the loaded DTO; it stays null until a load response arrives, and Save
        /// returns early while it is null.
        /// </summary>
        private SettingsViewModel _setting;

        #endregion

        #region Constructors
         
        /// <summary>
        /// No state is set here; Model and Setting are filled only by the navigation methods below
        /// once their asynchronous requests complete.
        /// </summary>
        [ImportingConstructor]
        public AutoclaveSettingsEditViewModel()
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Read from the authorization service on every access; no PropertyChanged is raised for it
        /// in this class, so a binding shows whatever value was current when it last read the
        /// property.
        /// </summary>
        public bool ShowExternalDecontamination => AuthorizationService.HasImplantFunction;

        /// <summary>
        /// Bound by the view and replaced wholesale after each load rather than updated in place,
        /// so bindings must follow the change notification to pick up the new wrapper.
        /// </summary>
        public SettingsViewModel Setting
        {
            get { return _setting; }
            set
            {
                // This != is reference comparison, not the overridden Equals, so a new wrapper
                // built over a DTO with the same Id still counts as a change and raises the
                // notification that rebinds the view to the fresh values.
                if (_setting != value)
                {
                    _setting = value;
                    RaisePropertyChanged(() => Setting);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add-mode entry point. Settings are never created from scratch here, so this still loads
        /// the existing Autoclave group, keyed by the user's default site location instead of a
        /// record id.
        /// </summary>
        protected override void OnNavigateToViewForAdding() 
        {
            // Called first so that the Title set next and the Model assigned in the response
            // callback are the last values written during this navigation.
            base.OnNavigateToViewForAdding();
            Title = "Autoclave Module Settings";

            // The request is asynchronous: the lambda runs only when the response comes back, so
            // until then Setting is null or still the previous wrapper, and a Save in that window
            // either returns early or acts on the old values.
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest   
            {
                EntityId = AuthorizationService.DefaultSiteLocationId,
                GroupType = SettingGroupEnum.Autoclave,
            }, response =>
            {
                // The response's DTO becomes the model, and the wrapper is built over that same
                // instance, so UpdateBaseModel later writes into exactly the object that
                // DispatchSaveRequest sends.
                Model = response.Entity;
                Setting = new SettingsViewModel(Model);
            });
        }

        /// <summary>
        /// An empty DTO for the base class's default-model step; its Settings are not filled here,
        /// and the real data only arrives through the navigation requests.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new SiteSettingsUpdateDTO();
        }

        /// <summary>
        /// Edit-mode entry point: the same Autoclave-group request as add mode, but the id passed
        /// in is sent as the request's EntityId.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback) 
        {
            // Unlike the add path, the base navigation method is not called here before the
            // request is dispatched.
            Title = "Autoclave Module Settings";

            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest
            {
                EntityId = id,
                GroupType = SettingGroupEnum.Autoclave,
            }, response =>
            {
                // Same model-and-wrapper replacement as the add path, done before the callback so
                // both are ready when it runs.
                Model = response.Entity;
                Setting = new SettingsViewModel(Model);
                // The caller's callback runs only after Model and Setting are in place, so
                // anything it triggers can rely on them; if no response ever comes back, the
                // callback is never invoked.
                callback();
            });
        }

        /// <summary>
        /// Supplies SaveSettings as the permission tied to saving from this screen.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.SaveSettings;
        }

        /// <summary>
        /// The order of steps matters: UpdateBaseModel writes the user's values into the DTO and
        /// sets IsChanged flags, the failure-destination rule is then checked on the wrapper, and
        /// only after both does the base save run.
        /// </summary>
        public override void Save()
        {
            // Nothing has loaded yet, so there is nothing to write back; this returns without
            // showing any notification.
            if (Setting == null) return;
            // Runs before the validation below, so a rejected save still leaves the DTO holding
            // the edited values and their IsChanged flags; the next successful save sends those
            // together with any further edits.
            Setting.UpdateBaseModel();

            // At least one of the three failure destinations must be on. Example: all three false
            // shows the notification and stops; FailToPackRoom alone true passes and the save
            // continues.
            if (!Setting.AutoclaveFailToAutoclave && !Setting.AutoclaveFailToPackRoom && !Setting.AutoclaveFailToWashRoom)
            {
                // The wrapper's values are left as they are, so the user can tick a destination
                // and save again without reloading.
                RaiseNotificationRequest("Unable to Save", "At least one Autoclave failure must be checked");
                return;
            }

            // Reached only when a wrapper exists and the failure rule holds.
            base.Save();
        }

        /// <summary>
        /// Sends the whole DTO, but only when at least one of its settings is flagged as changed;
        /// onSaved receives the entity returned by the server.
        /// </summary>
        protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved)
        {
            // IsChanged is only ever set to true by the Check helpers and is never cleared in this
            // class, so a flag left by an earlier rejected save still counts. An empty Settings
            // list makes Any false and takes the no-change branch.
            if (Setting.Model.Settings.Any(x => x.IsChanged))
            {
                // Entity is the wrapper's DTO, the same instance that was loaded and then updated
                // in place by UpdateBaseModel.
                DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new SaveSiteSettingsUpdateRequest
                {
                    Entity = Setting.Model,
                },
                response =>
                {
                    // The SiteSettingsClient entry is invalidated before onSaved runs, so settings
                    // read through that entry afterwards are not served from before this save.
                    DataService.Invalidate("SiteSettingsClient");
                    // onSaved gets the server's returned entity, not the DTO that was sent.
                    onSaved(response.Entity);
                });
            }
            else
            {
                // With nothing flagged, no request is sent and onSaved is never called; the user
                // only sees this notice.
                RaiseNotificationRequest("Save Settings", "No settings have been changed");
            }
        }
        #endregion

        #region Helper Method

        /// <summary>
        /// Applies a settings response the same way the two navigation callbacks do: replaces Model
        /// with the returned entity and rebuilds Setting over it.
        /// </summary>
        private void OnResponse(SiteSettingsUpdateResponse response)
        {
            Model = response.Entity;
            Setting = new SettingsViewModel(Model);
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Flattens the DTO's list of SettingDTO entries into one bindable property per setting.
        /// Values flow in once in the constructor and back out only when UpdateBaseModel is called;
        /// between those two points the DTO is untouched, so discarding the wrapper discards its
        /// edits.
        /// </summary>
        public sealed class SettingsViewModel : NotificationObject
        {
            /// <summary>
            /// The DTO instance the owner passed in; UpdateBaseModel mutates its SettingDTO entries
            /// in place, and the owner sends it through Model.
            /// </summary>
            private readonly SiteSettingsUpdateDTO _model;

            /// <summary>
            /// Backs AutoclaveShowTrolleyButtons, and the next field backs ShowPacksInAreaGrid;
            /// both are loaded and written back through the same switches as the numbered settings.
            /// </summary>
            private bool _showTrolleyButtons;
            private bool _showPacksInAreaGrid;
            
            // Setting 459 - AutoclaveAllowLocateRecords  
            private bool _allowLocateRecords;
            // Setting 460 - AutoclaveAllowLockSetsItems  
            private bool _allowLockSetsItems;
            // Setting 461 - AutoclaveAllowUnlockSetsItems  
            private bool _allowUnlockSetsItems;
            // Setting 462 - AutoclaveAllowTemporaryPriorities
            private bool _allowTemporaryPriorities;
            // Setting 463 - AutoclaveAllowPermanentPriorities
            private bool _allowPermanentPriorities;
            // Setting 464 - AutoclaveAllowRemovePriorities
            private bool _allowRemovePriorities;
            // Setting 465 - AutoclaveAllowMissingItems
            private bool _allowMissingItems;
            // Setting 466 - AutoclaveAllowNonConformance
            private bool _allowNonConformance;
            // Setting 467 - AutoclaveAllowSendMessage
            private bool _allowSendMessage;
            // Setting 469 - AutoclaveAllowImageandDocumentAssist
            private bool _allowImageandDocumentAssist;
            // Setting 468 - AutoclaveAllowCommentEditing
            private bool _allowCommentEditing;
            // Setting 474 - AutoclaveEditCycleNumbers 
            private bool _editCycleNumbers;
            // Setting 491 - AutoclaveAllowPackExtraProcess
            private bool _allowPackExtraProcess;
            // Setting 492 - AutoclaveAllowExternalDecon
            private bool _allowExternalDecon;
            // Setting 471 - AutoclaveShowTodayReport
            private bool _showTodayReport;
            // Setting 484 - AutoclaveShowCycleContentReport
            private bool _showCycleContentReport;
            // Setting 490 - AutoclaveCheckTheatreStockGroup
            private bool _checkTheatreStockGroup;
            // Setting 470 - AutoclaveAllowCycleHistory
            private bool _allowCycleHistory;
            // Setting 473 - AutoclaveShowTheatreGroupSummary
            private bool _showTheatreGroupSummary;
            // Setting 475 - AutoclaveAllowManualEntryofCycleNumbers
            private bool _allowManualEntryofCycleNumbers;
            // Setting 476 - AutoclaveEnableVerifyCycle
            private bool _enableVerifyCycle;
            // Setting 477 - AutoclaveVerifyCycleOnLoad
            private bool _verifyCycleOnLoad;
            // Setting 478 - AutoclaveVerifyCycleOnUnload
            private bool _verifyCycleOnUnload;
            // Setting 481 - AutoclaveAutoDespatch
            private bool _autoDespatch;
            // Setting 482 - ExtraProcessFailLock
            private bool _extraProcessFailLock;
            // Setting 483 - MultiAddNonConformanceUnload
            private bool _multiAddNonConformanceUnload;
            // Setting 485 - AutoclaveShowContentCount
            private bool _autoclaveShowContentCount;
            // Setting 486 AutoclaveContentNotifyLevel
            private double _autoclaveContentNotifyLevel;
            // Setting 487 - AutoclaveFailToAutoclave
            private bool _failToAutoclave;
            // Setting 488 - AutoclaveFailToPackRoom
            private bool _failToPackRoom;
            // Setting 489 - AutoclaveFailToWashRoom
            private bool _failToWashRoom;

            /// <summary>
            /// Each SettingDTO is matched on its definition's ReferenceCode and copied into the
            /// property of the same name. Codes not listed are skipped, and their properties keep
            /// their defaults (false, or 0 for the notify level). If a code appears twice, the
            /// later entry wins. Assigning through the properties rather than the fields raises
            /// PropertyChanged for each value that differs from its default.
            /// </summary>
            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                // Stored before the loop so UpdateBaseModel can later write back into the same
                // entries.
                _model = model;

                // Settings and each entry's SettingDefinition are dereferenced without checks, so
                // both must be non-null here.
                foreach (var setting in model.Settings)
                {
                    // ReferenceCode is compared against SettingEnum members, and the switch has no
                    // default, so entries with any other code pass through unread.
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        // Every boolean case reads BooleanValue.Value, so a matched setting whose
                        // BooleanValue is null throws InvalidOperationException and no wrapper is
                        // built.
                        case SettingEnum.AutoclaveAllowLocateRecords:
                            AutoclaveAllowLocateRecords = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowLockSetsItems:
                            AutoclaveAllowLockSetsItems = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowUnlockSetsItems:
                            AutoclaveAllowUnlockSetsItems = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowTemporaryPriorities:
                            AutoclaveAllowTemporaryPriorities = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowPermanentPriorities:
                            AutoclaveAllowPermanentPriorities = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowRemovePriorities:
                            AutoclaveAllowRemovePriorities = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowMissingItems:
                            AutoclaveAllowMissingItems = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowNonConformance:
                            AutoclaveAllowNonConformance = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowSendMessage:
                            AutoclaveAllowSendMessage = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowCommentEditing:
                            AutoclaveAllowCommentEditing = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowImageandDocumentAssist:
                            AutoclaveAllowImageandDocumentAssist = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowPackExtraProcess:
                            AutoclaveAllowPackExtraProcess = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowExternalDecon:
                            AutoclaveAllowExternalDecon = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowCycleHistory:
                            AutoclaveAllowCycleHistory = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveShowTodayReport:
                            AutoclaveShowTodayReport = setting.BooleanValue.Value;
                            break;

                        // Trolley-button and packs-in-area entries are picked up in the same loop
                        // as the rest, so they must also arrive in the Autoclave group response to
                        // be shown.
                        case SettingEnum.AutoclaveShowTrolleyButtons:
                            AutoclaveShowTrolleyButtons = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveShowTheatreGroupSummary:
                            AutoclaveShowTheatreGroupSummary = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveEditCycleNumbers:
                            AutoclaveEditCycleNumbers = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAllowManualEntryofCycleNumbers:
                            AutoclaveAllowManualEntryofCycleNumbers = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveEnableVerifyCycle:
                            AutoclaveEnableVerifyCycle = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveVerifyCycleOnLoad:
                            AutoclaveVerifyCycleOnLoad = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveVerifyCycleOnUnload:
                            AutoclaveVerifyCycleOnUnload = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveAutoDespatch:
                            AutoclaveAutoDespatch = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.ExtraProcessFailLock:
                            ExtraProcessFailLock = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.MultiAddNonConformanceUnload:
                            MultiAddNonConformanceUnload = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveShowCycleContentReport:
                            AutoclaveShowCycleContentReport = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveShowContentCount:
                            AutoclaveShowContentCount = setting.BooleanValue.Value;
                            break;

                        // The one numeric setting: read from NumberValue instead, under the same
                        // rule that a matched entry must carry a value.
                        case SettingEnum.AutoclaveContentNotifyLevel:
                            AutoclaveContentNotifyLevel = setting.NumberValue.Value;
                            break;

                        case SettingEnum.AutoclaveFailToAutoclave:
                            AutoclaveFailToAutoclave = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveFailToPackRoom:
                            AutoclaveFailToPackRoom = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveFailToWashRoom:
                            AutoclaveFailToWashRoom = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AutoclaveCheckTheatreStockGroup:
                            AutoclaveCheckTheatreStockGroup = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.ShowPacksInAreaGrid:
                            ShowPacksInAreaGrid = setting.BooleanValue.Value;
                            break;
                    }
                }
            }

            /// <summary>
            /// Writes the current values back into the DTO. It walks the same codes as the
            /// constructor, reads the backing fields directly, and hands each write to CheckBool or
            /// CheckNumeric, which touch only the entries whose stored value differs. Duplicate
            /// codes each receive the same value, and unmatched codes are left alone. Calling it
            /// twice with no edits in between changes nothing the second time.
            /// </summary>
            public void UpdateBaseModel()
            {
                foreach (var setting in _model.Settings)
                {
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        // Example: stored BooleanValue true and field now false, so CheckBool
                        // writes false and sets IsChanged; had the user toggled back to true,
                        // nothing would be written and IsChanged would keep whatever it held
                        // before.
                        case SettingEnum.AutoclaveAllowLocateRecords:
                            CheckBool(setting, _allowLocateRecords);
                            break;

                        case SettingEnum.AutoclaveAllowLockSetsItems:
                            CheckBool(setting, _allowLockSetsItems);
                            break;

                        case SettingEnum.AutoclaveAllowUnlockSetsItems:
                            CheckBool(setting, _allowUnlockSetsItems);
                            break;

                        case SettingEnum.AutoclaveAllowTemporaryPriorities:
                            CheckBool(setting, _allowTemporaryPriorities);
                            break;

                        case SettingEnum.AutoclaveAllowPermanentPriorities:
                            CheckBool(setting, _allowPermanentPriorities);
                            break;

                        case SettingEnum.AutoclaveAllowRemovePriorities:
                            CheckBool(setting, _allowRemovePriorities);
                            break;

                        case SettingEnum.AutoclaveAllowMissingItems:
                            CheckBool(setting, _allowMissingItems);
                            break;

                        case SettingEnum.AutoclaveAllowNonConformance:
                            CheckBool(setting, _allowNonConformance);
                            break;

                        case SettingEnum.AutoclaveAllowSendMessage:
                            CheckBool(setting, _allowSendMessage);
                            break;

                        case SettingEnum.AutoclaveAllowCommentEditing:
                            CheckBool(setting, _allowCommentEditing);
                            break;

                        case SettingEnum.AutoclaveAllowImageandDocumentAssist:
                            CheckBool(setting, _allowImageandDocumentAssist);
                            break;

                        case SettingEnum.AutoclaveAllowPackExtraProcess:
                            CheckBool(setting, _allowPackExtraProcess);
                            break;

                        case SettingEnum.AutoclaveAllowExternalDecon:
                            CheckBool(setting, _allowExternalDecon);
                            break;

                        case SettingEnum.AutoclaveAllowCycleHistory:
                            CheckBool(setting, _allowCycleHistory);
                            break;

                        case SettingEnum.AutoclaveShowTodayReport:
                            CheckBool(setting, _showTodayReport);
                            break;

                        // The two unnumbered settings are written back through the same CheckBool
                        // path as the numbered ones.
                        case SettingEnum.AutoclaveShowTrolleyButtons:
                            CheckBool(setting, _showTrolleyButtons);
                            break;

                        case SettingEnum.AutoclaveShowTheatreGroupSummary:
                            CheckBool(setting, _showTheatreGroupSummary);
                            break;

                        case SettingEnum.AutoclaveEditCycleNumbers:
                            CheckBool(setting, _editCycleNumbers);
                            break;

                        case SettingEnum.AutoclaveAllowManualEntryofCycleNumbers:
                            CheckBool(setting, _allowManualEntryofCycleNumbers);
                            break;

                        case SettingEnum.AutoclaveEnableVerifyCycle:
                            CheckBool(setting, _enableVerifyCycle);
                            break;

                        case SettingEnum.AutoclaveVerifyCycleOnLoad:
                            CheckBool(setting, _verifyCycleOnLoad);
                            break;

                        case SettingEnum.AutoclaveVerifyCycleOnUnload:
                            CheckBool(setting, _verifyCycleOnUnload);
                            break;

                        case SettingEnum.AutoclaveAutoDespatch:
                            CheckBool(setting, _autoDespatch);
                            break;

                        case SettingEnum.ExtraProcessFailLock:
                            CheckBool(setting, _extraProcessFailLock);
                            break;

                        case SettingEnum.MultiAddNonConformanceUnload:
                            CheckBool(setting, _multiAddNonConformanceUnload);
                            break;

                        case SettingEnum.AutoclaveShowCycleContentReport:
                            CheckBool(setting, _showCycleContentReport);
                            break;

                        case SettingEnum.AutoclaveShowContentCount:
                            CheckBool(setting, _autoclaveShowContentCount);
                            break;

                        case SettingEnum.AutoclaveContentNotifyLevel:
                            // The comparison is exact, so 5 and 5.0 match, but any differing
                            // fraction, however small, marks the setting as changed.
                            CheckNumeric(setting, _autoclaveContentNotifyLevel);
                            break;

                        case SettingEnum.AutoclaveFailToAutoclave:
                            CheckBool(setting, _failToAutoclave);
                            break;

                        case SettingEnum.AutoclaveFailToPackRoom:
                            CheckBool(setting, _failToPackRoom);
                            break;

                        case SettingEnum.AutoclaveFailToWashRoom:
                            CheckBool(setting, _failToWashRoom);
                            break;

                        case SettingEnum.AutoclaveCheckTheatreStockGroup:
                            CheckBool(setting, _checkTheatreStockGroup);
                            break;

                        case SettingEnum.ShowPacksInAreaGrid:
                            CheckBool(setting, _showPacksInAreaGrid);
                            break;
                    }
                }
            }

            // Setting - AutoclaveShowTrolleyButtons
            public bool AutoclaveShowTrolleyButtons
            {
                get { return _showTrolleyButtons; }
                set
                {
                    // Every property in this class follows this pattern: the equality check stops
                    // an unchanged value from raising PropertyChanged, which also means the
                    // constructor raises it only for values that differ from the field's default.
                    if (_showTrolleyButtons != value)
                    {
                        _showTrolleyButtons = value;
                        RaisePropertyChanged(() => AutoclaveShowTrolleyButtons);
                    }
                }
            }
            // Setting - ShowPacksInAreaGrid
            public bool ShowPacksInAreaGrid
            {
                get { return _showPacksInAreaGrid; }
                set
                {
                    if (_showPacksInAreaGrid != value)
                    {
                        _showPacksInAreaGrid = value;
                        RaisePropertyChanged(() => ShowPacksInAreaGrid);
                    }
                }
            }
            // Setting - AutoclaveAllowLocateRecords 
            public bool AutoclaveAllowLocateRecords
            {
                get { return _allowLocateRecords; }
                set
                {
                    if (_allowLocateRecords != value)
                    {
                        _allowLocateRecords = value;
                        RaisePropertyChanged(() => AutoclaveAllowLocateRecords);
                    }
                }
            }

            // Setting - AutoclaveAllowLockSetsItems
            public bool AutoclaveAllowLockSetsItems
            {
                get { return _allowLockSetsItems; }
                set
                {
                    if (_allowLockSetsItems != value)
                    {
                        _allowLockSetsItems = value;
                        RaisePropertyChanged(() => AutoclaveAllowLockSetsItems);
                    }
                }
            }

            // Setting - AutoclaveAllowUnlockSetsItems 
            public bool AutoclaveAllowUnlockSetsItems
            {
                get { return _allowUnlockSetsItems; }
                set
                {
                    if (_allowUnlockSetsItems != value)
                    {
                        _allowUnlockSetsItems = value;
                        RaisePropertyChanged(() => AutoclaveAllowUnlockSetsItems);
                    }
                }
            }

            // Setting - AutoclaveAllowTemporaryPriorities
            public bool AutoclaveAllowTemporaryPriorities
            {
                get { return _allowTemporaryPriorities; }
                set
                {
                    if (_allowTemporaryPriorities != value)
                    {
                        _allowTemporaryPriorities = value;
                        RaisePropertyChanged(() => AutoclaveAllowTemporaryPriorities);
                    }
                }
            }

            // Setting - AutoclaveAllowPermanentPriorities
            public bool AutoclaveAllowPermanentPriorities
            {
                get { return _allowPermanentPriorities; }
                set
                {
                    if (_allowPermanentPriorities != value)
                    {
                        _allowPermanentPriorities = value;
                        RaisePropertyChanged(() => AutoclaveAllowPermanentPriorities);
                    }
                }
            }

            // Setting - AutoclaveAllowRemovePriorities
            public bool AutoclaveAllowRemovePriorities
            {
                get { return _allowRemovePriorities; }
                set
                {
                    if (_allowRemovePriorities != value)
                    {
                        _allowRemovePriorities = value;
                        RaisePropertyChanged(() => AutoclaveAllowRemovePriorities);
                    }
                }
            }

            // Setting - AutoclaveAllowMissingItems
            public bool AutoclaveAllowMissingItems
            {
                get { return _allowMissingItems; }
                set
                {
                    if (_allowMissingItems != value)
                    {
                        _allowMissingItems = value;
                        RaisePropertyChanged(() => AutoclaveAllowMissingItems);
                    }
                }
            }

            // Setting - AutoclaveAllowNonConformance 
            public bool AutoclaveAllowNonConformance
            {
                get { return _allowNonConformance; }
                set
                {
                    if (_allowNonConformance != value)
                    {
                        _allowNonConformance = value;
                        RaisePropertyChanged(() => AutoclaveAllowNonConformance);
                    }
                }
            }

            // Setting - AutoclaveAllowSendMessage 
            public bool AutoclaveAllowSendMessage
            {
                get { return _allowSendMessage; }
                set
                {
                    if (_allowSendMessage != value)
                    {
                        _allowSendMessage = value;
                        RaisePropertyChanged(() => AutoclaveAllowSendMessage);
                    }
                }
            }

            // Setting - AutoclaveAllowImageandDocumentAssist 
            public bool AutoclaveAllowImageandDocumentAssist
            {
                get { return _allowImageandDocumentAssist; }
                set
                {
                    if (_allowImageandDocumentAssist != value)
                    {
                        _allowImageandDocumentAssist = value;
                        RaisePropertyChanged(() => AutoclaveAllowImageandDocumentAssist);
                    }
                }
            }

            // Setting - AutoclaveShowTheatreGroupSummary 
            public bool AutoclaveShowTheatreGroupSummary
            {
                get { return _showTheatreGroupSummary; }
                set
                {
                    if (_showTheatreGroupSummary != value)
                    {
                        _showTheatreGroupSummary = value;
                        RaisePropertyChanged(() => AutoclaveShowTheatreGroupSummary);
                    }
                }
            }

            // Setting - AutoclaveAllowCommentEditing
            public bool AutoclaveAllowCommentEditing
            {
                get { return _allowCommentEditing; }
                set
                {
                    if (_allowCommentEditing != value)
                    {
                        _allowCommentEditing = value;
                        RaisePropertyChanged(() => AutoclaveAllowCommentEditing);
                    }
                }
            }

            // Setting - AutoclaveAllowPackExtraProcess 
            public bool AutoclaveAllowPackExtraProcess
            {
                get { return _allowPackExtraProcess; }
                set
                {
                    if (_allowPackExtraProcess != value)
                    {
                        _allowPackExtraProcess = value;
                        RaisePropertyChanged(() => AutoclaveAllowPackExtraProcess);
                    }
                }
            }

            // Setting - AutoclaveAllowExternalDecon 
            public bool AutoclaveAllowExternalDecon
            {
                get { return _allowExternalDecon; }
                set
                {
                    if (_allowExternalDecon != value)
                    {
                        _allowExternalDecon = value;
                        RaisePropertyChanged(() => AutoclaveAllowExternalDecon);
                    }
                }
            }

            // Setting - AutoclaveShowTodayReport 
            public bool AutoclaveShowTodayReport
            {
                get { return _showTodayReport; }
                set
                {
                    if (_showTodayReport != value)
                    {
                        _showTodayReport = value;
                        RaisePropertyChanged(() => AutoclaveShowTodayReport);
                    }
                }
            }


            // Setting - AutoclaveEditCycleNumbers
            public bool AutoclaveEditCycleNumbers
            {
                get { return _editCycleNumbers; }
                set
                {
                    if (_editCycleNumbers != value)
                    {
                        _editCycleNumbers = value;
                        RaisePropertyChanged(() => AutoclaveEditCycleNumbers);
                    }
                }
            }

            // Setting  - AutoclaveCheckTheatreStockGroup 
            public bool AutoclaveCheckTheatreStockGroup
            {
                get { return _checkTheatreStockGroup; }
                set
                {
                    if (_checkTheatreStockGroup != value)
                    {
                        _checkTheatreStockGroup = value;
                        RaisePropertyChanged(() => AutoclaveCheckTheatreStockGroup);
                    }
                }
            }

            // Setting  - AutoclaveShowCycleContentReport 
            public bool AutoclaveShowCycleContentReport
            {
                get { return _showCycleContentReport; }
                set
                {
                    if (_showCycleContentReport != value)
                    {
                        _showCycleContentReport = value;
                        RaisePropertyChanged(() => AutoclaveShowCycleContentReport);
                    }
                }
            }
            // Setting - AutoclaveAllowCycleHistory 
            public bool AutoclaveAllowCycleHistory
            {
                get { return _allowCycleHistory; }
                set
                {
                    if (_allowCycleHistory != value)
                    {
                        _allowCycleHistory = value;
                        RaisePropertyChanged(() => AutoclaveAllowCycleHistory);
                    }
                }
            }
            // Setting - AutoclaveAllowManualEntryofCycleNumbers 
            public bool AutoclaveAllowManualEntryofCycleNumbers
            {
                get { return _allowManualEntryofCycleNumbers; }
                set
                {
                    if (_allowManualEntryofCycleNumbers != value)
                    {
                        _allowManualEntryofCycleNumbers = value;
                        RaisePropertyChanged(() => AutoclaveAllowManualEntryofCycleNumbers);
                    }
                }
            }
            // Setting - AutoclaveEnableVerifyCycle 
            public bool AutoclaveEnableVerifyCycle
            {
                get { return _enableVerifyCycle; }
                set
                {
                    if (_enableVerifyCycle != value)
                    {
                        _enableVerifyCycle = value;
                        RaisePropertyChanged(() => AutoclaveEnableVerifyCycle);
                    }
                }
            }
            // Setting - AutoclaveVerifyCycleOnLoad 
            public bool AutoclaveVerifyCycleOnLoad
            {
                get { return _verifyCycleOnLoad; }
                set
                {
                    if (_verifyCycleOnLoad != value)
                    {
                        _verifyCycleOnLoad = value;
                        RaisePropertyChanged(() => AutoclaveVerifyCycleOnLoad);
                    }
                }
            }
            // Setting - AutoclaveVerifyCycleOnUnload 
            public bool AutoclaveVerifyCycleOnUnload
            {
                get { return _verifyCycleOnUnload; }
                set
                {
                    if (_verifyCycleOnUnload != value)
                    {
                        _verifyCycleOnUnload = value;
                        RaisePropertyChanged(() => AutoclaveVerifyCycleOnUnload);
                    }
                }
            }
            // Setting - AutoclaveAutoDespatch 
            public bool AutoclaveAutoDespatch
            {
                get { return _autoDespatch; }
                set
                {
                    if (_autoDespatch != value)
                    {
                        _autoDespatch = value;
                        RaisePropertyChanged(() => AutoclaveAutoDespatch);
                    }
                }
            }
            // Setting - ExtraProcessFailLock
            public bool ExtraProcessFailLock
            {
                get { return _extraProcessFailLock; }
                set
                {
                    if (_extraProcessFailLock != value)
                    {
                        _extraProcessFailLock = value;
                        RaisePropertyChanged(() => ExtraProcessFailLock);
                    }
                }
            }
            // Setting - MultiAddNonConformanceUnload 
            public bool MultiAddNonConformanceUnload
            {
                get { return _multiAddNonConformanceUnload; }
                set
                {
                    if (_multiAddNonConformanceUnload != value)
                    {
                        _multiAddNonConformanceUnload = value;
                        RaisePropertyChanged(() => MultiAddNonConformanceUnload);
                    }
                }
            }
            // Setting - AutoclaveShowContentCount 
            public bool AutoclaveShowContentCount
            {
                get { return _autoclaveShowContentCount; }
                set
                {
                    if (_autoclaveShowContentCount != value)
                    {
                        _autoclaveShowContentCount = value;
                        RaisePropertyChanged(() => AutoclaveShowContentCount);
                    }
                }
            }

            // Setting - AutoclaveContentNotifyLevel 
            public double AutoclaveContentNotifyLevel
            {
                // The only double-valued property; no range is enforced here, so the view may set
                // negatives or any other double.
                get { return _autoclaveContentNotifyLevel; }
                set
                {
                    // Plain != on doubles: NaN never equals itself, so assigning NaN raises
                    // PropertyChanged on every set and is always treated as different by
                    // CheckNumeric.
                    if (_autoclaveContentNotifyLevel != value)
                    {
                        _autoclaveContentNotifyLevel = value;
                        RaisePropertyChanged(() => AutoclaveContentNotifyLevel);
                    }
                }
            }

            // Setting - AutoclaveFailToAutoclave
            public bool AutoclaveFailToAutoclave
            {
                // One of the three failure destinations; Save rejects the save when this and the
                // next two properties are all false.
                get { return _failToAutoclave; }
                set
                {
                    if (_failToAutoclave != value)
                    {
                        _failToAutoclave = value;
                        RaisePropertyChanged(() => AutoclaveFailToAutoclave);
                    }
                }
            }

            // Setting - AutoclaveFailToPackRoom
            public bool AutoclaveFailToPackRoom
            {
                // Second of the three failure destinations checked together in Save.
                get { return _failToPackRoom; }
                set
                {
                    if (_failToPackRoom != value)
                    {
                        _failToPackRoom = value;
                        RaisePropertyChanged(() => AutoclaveFailToPackRoom);
                    }
                }
            }

            // Setting - AutoclaveFailToWashRoom
            public bool AutoclaveFailToWashRoom
            {
                // Third of the three failure destinations checked together in Save.
                get { return _failToWashRoom; }
                set
                {
                    if (_failToWashRoom != value)
                    {
                        _failToWashRoom = value;
                        RaisePropertyChanged(() => AutoclaveFailToWashRoom);
                    }
                }
            }

            /// <summary>
            /// Two wrappers are equal when their DTOs share an Id, even when they are different
            /// instances holding different edits.
            /// </summary>
            public override bool Equals(object obj)
            {
                // as yields null for null or for any other type, which the next line turns into
                // false.
                var other = obj as SettingsViewModel;

                return (other != null) && _model.Id.Equals(other._model.Id);
            }

            /// <summary>
            /// The hash comes from the same Id that Equals compares, so equal wrappers hash alike
            /// in dictionaries and sets.
            /// </summary>
            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }

            /// <summary>
            /// Each Check helper writes only when the stored value differs and then sets IsChanged;
            /// none of them sets IsChanged back to false, so the flag means written at least once
            /// since loading rather than different from the original.
            /// </summary>
            private void CheckNumeric(SettingDTO setting, double value)
            {
                // NumberValue is nullable, being read through .Value in the constructor, so a null
                // stored value compares unequal to any double and is overwritten and flagged.
                if (setting.NumberValue != value)
                {
                    setting.NumberValue = value;
                    // This flag is what DispatchSaveRequest checks to decide whether to send
                    // anything at all.
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Same pattern for TextValue; string != compares values ordinally, so null and an
            /// empty string are treated as different and would be flagged.
            /// </summary>
            private void CheckString(SettingDTO setting, string value)
            {
                if (setting.TextValue != value)
                {
                    setting.TextValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Example: stored true and value true, so nothing happens; stored true and value
            /// false, so BooleanValue becomes false and IsChanged becomes true. A null BooleanValue
            /// differs from both true and false and is always filled in and flagged.
            /// </summary>
            private void CheckBool(SettingDTO setting, bool value)
            {
                if (setting.BooleanValue != value)
                {
                    setting.BooleanValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Same pattern for DateValue, with exact DateTime equality, so a difference of a
            /// single tick counts as a change.
            /// </summary>
            private void CheckDate(SettingDTO setting, DateTime value)
            {
                if (setting.DateValue != value)
                {
                    setting.DateValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Exposes the wrapped DTO itself, not a copy; DispatchSaveRequest checks its flags and
            /// sends this object.
            /// </summary>
            public SiteSettingsUpdateDTO Model => _model;
        }
        #endregion
    }
}

/*
 * Edits the despatch group of site settings. It reads a SiteSettingsUpdateDTO through DataService,
 * either for the default site location when adding or for a given id when editing, and wraps it in
 * the nested SettingsViewModel. That nested class unpacks each SettingDTO in the list into a typed
 * field by its reference code and exposes those fields as change-notifying properties for binding.
 * On save it writes them back into the same DTO's entries, flagging only the entries whose values
 * differ. Save has to run UpdateBaseModel before the base save, because DispatchSaveRequest
 * decides whether to send anything by looking for IsChanged flags. When a flag is set the whole
 * DTO is sent, the SiteSettingsClient entry is invalidated and the returned entity is passed on;
 * otherwise the user is told nothing changed.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// DespatchSettingsEditViewModel
    /// VM for Site Settings edit/add
    /// </summary>
    [Export(typeof(IDespatchSettingsEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    
    public class DespatchSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IDespatchSettingsEditViewModel
    {
        // Ctor
        [ImportingConstructor]
        public DespatchSettingsEditViewModel(
            ISettingsManagementDataService settingsManDataService)
        {
            
        }

        //
        // Properties
        //
        private SettingsViewModel _setting;
        /// <summary>
        /// Holds the wrapper built from the loaded DTO. It stays null until a read response
        /// arrives, which is why Save checks it first. The inner class defines no == or !=
        /// operator, so the comparison in the setter is by reference even though Equals compares
        /// model ids. A fresh wrapper over a DTO with the same Id therefore still replaces the old
        /// one and raises PropertyChanged.
        /// </summary>
        public SettingsViewModel Setting
        {
            get { return _setting; }
            set
            {
                if (_setting != value)
                {
                    _setting = value;
                    RaisePropertyChanged(() => Setting);
                }
            }
        }

        /// <summary>
        /// Read from AuthorizationService on every get and never announced through PropertyChanged,
        /// so a binding shows the licence state as it was when the binding last evaluated.
        /// </summary>
        public bool IsTransportOptionsVisible
        {
            get { return AuthorizationService.IsTransportModuleLicenced; }
        }

        //
        // BaseAddEditRecord Overrides
        //

        // New
        protected override void OnNavigateToViewForAdding()
        {
            // Although this is the add path, it loads existing settings rather than starting
            // blank. The read targets the default site location, and Model is overwritten with the
            // returned entity when the response comes back.
            base.OnNavigateToViewForAdding();

            Title = "Despatch Module Settings";
            // Call service read
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                new GetSiteSettingsUpdateRequest()
                {
                    EntityId = AuthorizationService.DefaultSiteLocationId,
                    GroupType = SettingGroupEnum.Dispatch
                },
                response =>
                {
                    // Model is set first and the wrapper is then built over that same object, so
                    // edits made through Setting land in the entries of the DTO held as Model.
                    Model = response.Entity;
                    Setting = new SettingsViewModel(Model);
                });
        }

        protected override void CreateDefaultModel()
        {
            // An empty DTO; on the add path the read response later overwrites Model with the
            // entity from the server.
            Model = new SiteSettingsUpdateDTO();
        }

        // Edit
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The caller's id is sent as EntityId together with the Dispatch group type, instead
            // of the default site location used when adding.
            Title = "Despatch Module Settings";
            // Call service read
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                new GetSiteSettingsUpdateRequest()
                {
                    EntityId = id,
                    GroupType = SettingGroupEnum.Dispatch
                },
                response =>
                {
                    Model = response.Entity;
                    Setting = new SettingsViewModel(Model);
                    // The callback runs only after Model and Setting are assigned, so the caller
                    // sees a loaded wrapper. If no response arrives, the callback never runs.
                    callback();
                });
        }


        // Save
        protected override Common.Enums.PermissionEnum GetSavePermission()
        {
            return Common.Enums.PermissionEnum.Core_SaveSiteSettings;
        }
        // Save Settings Wrapper : Needed to Update Model and ignore change tracking
        public override void Save()
        {
            // Setting is assigned only inside a read response, so a save requested before the read
            // completes does nothing at all.
            if (Setting == null) return;
            // Copies the bound property values into the DTO's SettingDTO entries and sets
            // IsChanged on each entry that differs. Property setters only touch the wrapper's
            // fields, so without this step DispatchSaveRequest would find no flags from the user's
            // edits and report that nothing changed.
            Setting.UpdateBaseModel();
            // Runs after the copy so the base save works on the updated DTO.
            base.Save();
        }
        // Save 
        protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved)
        {
            // Sends only when at least one entry is flagged. Example: a user switches
            // AllowLockPacks from true to false; UpdateBaseModel flags that one entry, Any returns
            // true, and the full Setting.Model is sent with every entry included, changed or not.
            if (Setting.Model.Settings.Any(x => x.IsChanged))
            {
                DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                    new SaveSiteSettingsUpdateRequest()
                    {
                        Entity = Setting.Model
                    },
                    response =>
                    {
                        // Invalidation happens before onSaved, so anything reacting to onSaved
                        // sees the SiteSettingsClient entry already invalidated.
                        DataService.Invalidate("SiteSettingsClient");
                        onSaved(response.Entity);
                    });
                // Returning here keeps the no-change notification from appearing after a request
                // has been dispatched.
                return;
            }
            // Reached when no entry is flagged. No request is made and onSaved is not called.
            RaiseNotificationRequest("Save Settings", "No settings have been changed");
        }
        #region Lookup
        /// <summary>
        /// Applies a settings read response the same way the read callbacks do: Model first, then a
        /// fresh wrapper over that instance.
        /// </summary>
        private void Handle(SiteSettingsUpdateResponse response)
        {
            Model = response.Entity;
            Setting = new SettingsViewModel(Model);
        }

        #endregion


        /// <summary>
        /// Flattens a list of SettingDTO entries, each keyed by SettingDefinition.ReferenceCode,
        /// into one field per known code, and maps those fields back again. The constructor reads
        /// values in, the property setters change only the fields, and UpdateBaseModel writes the
        /// fields back into the same entries. Equality is decided by the DTO's Id.
        /// </summary>
        public sealed class SettingsViewModel : NotificationObject
        {


            /// <summary>
            /// UpdateBaseModel writes back into the entries of this model's Settings list, and the
            /// Model property returns this same reference.
            /// </summary>
            private SiteSettingsUpdateDTO _model;


            /// <summary>
            /// Fields default to false. A code with no entry in the list keeps that default, and
            /// UpdateBaseModel never writes it, because it only walks entries that already exist.
            /// </summary>
            private bool _selectTransferPointIssue;
            private bool _selectCostCentreIssue;
            private bool _selectDefaultTransferPoint;
            private bool _transferBetweenLocations;
            private bool _receivePack;
            private bool _receivePackMandatory;
            private bool _creditPreviousIssue;
            private bool _allowLocateRecords;
            private bool _allowMissingItems;
            private bool _allowLockPacks;
            private bool _allowUnlockPacks;
            private bool _allowTemporaryPriorities;
            private bool _allowPermanentPriorities;
            private bool _allowRemovePriorities;
            private bool _allowNonConformance;
            private bool _allowImageAndDocumentAssist;
            private bool _allowSendMessage;
            private bool _allowDeconCert;
            private bool _showTheatreGroupSummary;
            private bool _allowPackExtraProcess;
            private bool _confirmFailedScanMessage;
            private bool _warnIfNotDefaultLocationMessage;
            private bool _allowReissueOfSets;
            private bool _suppressReissueWarningMessage;

            /// <summary>
            /// These fields are loaded by direct field writes rather than through their properties,
            /// so loading them raises no PropertyChanged.
            /// </summary>
            private bool _cancelLastDespatch;
            /// <summary>
            /// Loaded from and saved under the CreditAndLeaveWarehouse code, not a code with this
            /// field's name.
            /// </summary>
            private bool _creditAndLeaveOffsite;
            private bool _creditAndReturn;
            private bool _recordTransferRequest;
            private bool _noAutoclaveRaiseWarning;
            /// <summary>
            /// Has no setting code of its own. It is set only as the inverse of the
            /// NoAutoclaveRaiseWarning entry during loading.
            /// </summary>
            private bool _noAutoclaveRaiseFail;
            private bool _allowTrolleyQuickIssue;
            private bool _trolleyToMultipleLocations;
            private bool _chargeForMissingItems;
            private bool _calculateDurationOnAutoclaveUnload;
            /// <summary>
            /// Null when the stored entry has no number, or when no TrolleyOptionsHeavyWeight entry
            /// exists.
            /// </summary>
            private double? _trolleyHeavyWeight;
            private bool _checkTheatreStockGroup;
            private bool _validateScanFailure;
            private bool _enableStoreLocation;

            /// <summary>
            /// Walks model.Settings once and matches each ReferenceCode to a field. Codes without a
            /// case are ignored, and if a code appears twice the later entry wins. Every boolean
            /// case reads BooleanValue.Value, so an entry with a null BooleanValue throws
            /// InvalidOperationException here.
            /// </summary>
            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                _model = model;
                foreach (SettingDTO setting in model.Settings)
                {
                    // Some cases assign through properties, which raise PropertyChanged, and
                    // others write fields directly. Every field starts false, so a false value
                    // loaded through ReceivePack or CreditPreviousIssue counts as no change. Their
                    // clearing cascades therefore never run during loading, and the order of the
                    // entries cannot clear a dependent flag.
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.SelectTransferPointAtIssue:
                            TransferPointIssue = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.SelectCostCentreAtIssue:
                            CostCentreIssue = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.SelectDefaultTransferPoint:
                            DefaultTransferPoint = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.UseReceivePack:
                            ReceivePack = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ReceivePackMandatory:
                            ReceivePackMandatory = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TransferBetweenOffsiteLocations:
                            TransferBetweenLocations = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CreditPreviousIssue:
                            CreditPreviousIssue = setting.BooleanValue.Value;
                            break;

                        // Barcode Options
                        #region BarcodeOptions

                        case SettingEnum.CommandMenuLocateRecords:
                            // The AllowLocationRecords property is backed by _allowLocateRecords
                            // and stored under the CommandMenuLocateRecords code.
                            AllowLocationRecords = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CommandMenuMissingItems:
                            AllowMissingItems = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CommandMenuLockPacks:
                            AllowLockPacks = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CommandMenuUnlockPacks:
                            AllowUnlockPacks = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CommandMenuTemporaryPriority:
                            AllowTemporaryPriorities = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CommandMenuPermanentPriority:
                            AllowPermenantPriorities = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CommandMenuRemovePriority:
                            AllowRemovePriorities = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CommandMenuNonConformanceEnabled:
                            AllowNonConformance = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CommandMenuImageAndDocumentAssist:
                            // The AllowImageAssist property is backed by
                            // _allowImageAndDocumentAssist and stored under
                            // CommandMenuImageAndDocumentAssist.
                            AllowImageAssist = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CommandMenuSendMessage:
                            AllowSendMessage = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowPackExtraProcess:
                            AllowPackExtraProcess = setting.BooleanValue.Value;
                            break;
                        #endregion
                        // Settings
                        case SettingEnum.ConfirmFailedScanMessage:
                            // The ConfirmOfFailedScanMessage property is backed by
                            // _confirmFailedScanMessage and stored under the
                            // ConfirmFailedScanMessage code.
                            ConfirmOfFailedScanMessage = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.WarnIfNotDefaultLocationMessage:
                            WarnIfNotDefaultLocationMessage = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowReissueOfSets:
                            AllowReissueOfSets = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.SuppressReissueWarningMessage:
                            SuppressReissueWarningMessage = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CreditAndLeaveWarehouse:
                            // These three are written straight to fields, which skips the
                            // CreditPreviousIssue cascade. Example: a stored CreditPreviousIssue
                            // of false together with a stored CreditAndReturn of true loads both
                            // values exactly as stored.
                            _creditAndLeaveOffsite = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CreditAndReturn:
                            _creditAndReturn = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CancelLastDespatch:
                            _cancelLastDespatch = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.RecordTransferRequest:
                            RecordTransferRequest = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.NoAutoclaveRaiseWarning:
                            _noAutoclaveRaiseWarning = setting.BooleanValue.Value;
                            // Example: a stored true gives a warning of true and a fail of false,
                            // and a stored false gives a warning of false and a fail of true. If
                            // there is no such entry, both stay false.
                            _noAutoclaveRaiseFail = !_noAutoclaveRaiseWarning;
                            break;

                        // Trolley Options
                        case SettingEnum.TrolleyOptionsAllowDeconCert:
                            _allowDeconCert = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TrolleyOptionsShowTheatreGroupSummary:
                            _showTheatreGroupSummary = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TrolleyOptionsAllowQuickIssue:
                            _allowTrolleyQuickIssue = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TrolleyOptionsChargeForMissingItems:
                            _chargeForMissingItems = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TrolleyOptionsCalculateDurationOnAutoclaveUnload:
                            _calculateDurationOnAutoclaveUnload = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TrolleyOptionsHeavyWeight:
                            // Copies the nullable number as it is, so 12.5 stays 12.5 and an empty
                            // value stays null. Unlike the boolean cases, a missing value here
                            // does not throw.
                            if (setting.NumberValue.HasValue)
                            {
                                _trolleyHeavyWeight = setting.NumberValue.Value;
                            }
                            else
                            {
                                _trolleyHeavyWeight = null;
                            }
                            break;
                        case SettingEnum.TrolleyOptionsCheckTheatreStockGroup:
                            _checkTheatreStockGroup = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TrolleyToMultipleLocations:
                            _trolleyToMultipleLocations = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ValidateScanFailure:
                            _validateScanFailure = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.EnableStoreLocation:
                            _enableStoreLocation = setting.BooleanValue.Value;
                            break;
                    }
                }
            }

            /// <summary>
            /// Walks the same entries as the constructor and passes each matching field to
            /// CheckBool or CheckNumericNullable, which write and flag an entry only when its value
            /// differs. Nothing here clears IsChanged, so an entry flagged earlier stays flagged.
            /// Calling this again once the values match writes nothing new.
            /// </summary>
            public void UpdateBaseModel()
            {
                foreach (SettingDTO setting in _model.Settings)
                {
                    // Each case must use the same field the constructor loads for that code;
                    // otherwise a value would be read into one field and saved from another.
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.SelectTransferPointAtIssue:
                            CheckBool(setting, _selectTransferPointIssue);
                            break;
                        case SettingEnum.SelectCostCentreAtIssue:
                            CheckBool(setting, _selectCostCentreIssue);
                            break;
                        case SettingEnum.SelectDefaultTransferPoint:
                            CheckBool(setting, _selectDefaultTransferPoint);
                            break;
                        case SettingEnum.UseReceivePack:
                            CheckBool(setting, _receivePack);
                            break;
                        case SettingEnum.ReceivePackMandatory:
                            CheckBool(setting, _receivePackMandatory);
                            break;
                        case SettingEnum.TransferBetweenOffsiteLocations:
                            CheckBool(setting, _transferBetweenLocations);
                            break;
                        case SettingEnum.CreditPreviousIssue:
                            CheckBool(setting, _creditPreviousIssue);
                            break;


                        // Barcode Options
                        #region BarcodeOptions

                        case SettingEnum.CommandMenuLocateRecords:
                            CheckBool(setting, _allowLocateRecords);
                            break;
                        case SettingEnum.CommandMenuMissingItems:
                            CheckBool(setting, _allowMissingItems);
                            break;
                        case SettingEnum.CommandMenuLockPacks:
                            CheckBool(setting, _allowLockPacks);
                            break;
                        case SettingEnum.CommandMenuUnlockPacks:
                            CheckBool(setting, _allowUnlockPacks);
                            break;
                        case SettingEnum.CommandMenuTemporaryPriority:
                            CheckBool(setting, _allowTemporaryPriorities);
                            break;
                        case SettingEnum.CommandMenuPermanentPriority:
                            CheckBool(setting, _allowPermanentPriorities);
                            break;
                        case SettingEnum.CommandMenuRemovePriority:
                            CheckBool(setting, _allowRemovePriorities);
                            break;
                        case SettingEnum.CommandMenuNonConformanceEnabled:
                            CheckBool(setting, _allowNonConformance);
                            break;
                        case SettingEnum.CommandMenuImageAndDocumentAssist:
                            CheckBool(setting, _allowImageAndDocumentAssist);
                            break;
                        case SettingEnum.CommandMenuSendMessage:
                            CheckBool(setting, _allowSendMessage);
                            break;
                        case SettingEnum.AllowPackExtraProcess:
                            CheckBool(setting, _allowPackExtraProcess);
                            break;

                        #endregion
                        #region Settings

                        case SettingEnum.ConfirmFailedScanMessage:
                            CheckBool(setting, _confirmFailedScanMessage);
                            break;
                        case SettingEnum.WarnIfNotDefaultLocationMessage:
                            CheckBool(setting, _warnIfNotDefaultLocationMessage);
                            break;
                        case SettingEnum.AllowReissueOfSets:
                            CheckBool(setting, _allowReissueOfSets);
                            break;
                        case SettingEnum.SuppressReissueWarningMessage:
                            CheckBool(setting, _suppressReissueWarningMessage);
                            break;
                        #endregion
                        // Report Info
                        case SettingEnum.CreditAndLeaveWarehouse:
                            // Saves _creditAndLeaveOffsite under CreditAndLeaveWarehouse, the same
                            // pairing the constructor uses.
                            CheckBool(setting, _creditAndLeaveOffsite);
                            break;
                        case SettingEnum.CreditAndReturn:
                            CheckBool(setting, _creditAndReturn);
                            break;
                        case SettingEnum.CancelLastDespatch:
                            CheckBool(setting, _cancelLastDespatch);
                            break;
                        case SettingEnum.RecordTransferRequest:
                            CheckBool(setting, _recordTransferRequest);
                            break;
                        case SettingEnum.NoAutoclaveRaiseWarning:
                            // Only the warning flag is written. NoAutoclaveRaiseFail has no entry,
                            // so its current value is not stored, and on the next load it is
                            // rebuilt as the inverse of the saved warning flag.
                            CheckBool(setting, _noAutoclaveRaiseWarning);
                            break;
                        // Trolley Options
                        case SettingEnum.TrolleyOptionsAllowDeconCert:
                            CheckBool(setting, _allowDeconCert);
                            break;
                        case SettingEnum.TrolleyOptionsShowTheatreGroupSummary:
                            CheckBool(setting, _showTheatreGroupSummary);
                            break;
                        case SettingEnum.TrolleyOptionsAllowQuickIssue:
                            CheckBool(setting, _allowTrolleyQuickIssue);
                            break;
                        case SettingEnum.TrolleyOptionsChargeForMissingItems:
                            CheckBool(setting, _chargeForMissingItems);
                            break;
                        case SettingEnum.TrolleyOptionsCalculateDurationOnAutoclaveUnload:
                            CheckBool(setting, _calculateDurationOnAutoclaveUnload);
                            break;
                        case SettingEnum.TrolleyOptionsHeavyWeight:
                            // Compares nullable to nullable: a stored null against a field of null
                            // is no change, while a stored 20 against a field of null writes null
                            // and flags the entry.
                            CheckNumericNullable(setting, _trolleyHeavyWeight);
                            break;
                        case SettingEnum.TrolleyOptionsCheckTheatreStockGroup:
                            CheckBool(setting, _checkTheatreStockGroup);
                            break;
                        case SettingEnum.TrolleyToMultipleLocations:
                            CheckBool(setting, _trolleyToMultipleLocations);
                            break;
                        case SettingEnum.ValidateScanFailure:
                            CheckBool(setting, _validateScanFailure);
                            break;
                        case SettingEnum.EnableStoreLocation:
                            CheckBool(setting, _enableStoreLocation);
                            break;
                    }
                }
            }


            /// <summary>
            /// Every setter below follows the same rule: it assigns and raises PropertyChanged only
            /// when the new value differs, so assigning the current value has no effect.
            /// </summary>
            public bool ConfirmOfFailedScanMessage
            {
                get { return _confirmFailedScanMessage; }
                set
                {
                    if (_confirmFailedScanMessage != value)
                    {
                        _confirmFailedScanMessage = value;
                        RaisePropertyChanged(() => ConfirmOfFailedScanMessage);

                    }
                }
            }

            /// <summary>
            /// Loaded by writing _validateScanFailure directly, so constructing the wrapper raises
            /// no PropertyChanged for this property.
            /// </summary>
            public bool ValidateScanFailure
            {
                get { return _validateScanFailure; }
                set
                {
                    if (_validateScanFailure != value)
                    {
                        _validateScanFailure = value;
                        RaisePropertyChanged(() => ValidateScanFailure);

                    }
                }
            }

            public bool WarnIfNotDefaultLocationMessage
            {
                get { return _warnIfNotDefaultLocationMessage; }
                set
                {
                    if (_warnIfNotDefaultLocationMessage != value)
                    {
                        _warnIfNotDefaultLocationMessage = value;
                        RaisePropertyChanged(() => WarnIfNotDefaultLocationMessage);

                    }
                }
            }

            public bool AllowReissueOfSets
            {
                get { return _allowReissueOfSets; }
                set
                {
                    if (_allowReissueOfSets != value)
                    {
                        _allowReissueOfSets = value;
                        RaisePropertyChanged(() => AllowReissueOfSets);

                    }
                }
            }

            public bool SuppressReissueWarningMessage
            {
                get { return _suppressReissueWarningMessage; }
                set
                {
                    if (_suppressReissueWarningMessage != value)
                    {
                        _suppressReissueWarningMessage = value;
                        RaisePropertyChanged(() => SuppressReissueWarningMessage);

                    }
                }
            }

            public bool RecordTransferRequest
            {
                get { return _recordTransferRequest; }
                set
                {
                    if (_recordTransferRequest != value)
                    {
                        _recordTransferRequest = value;
                        RaisePropertyChanged(() => RecordTransferRequest);

                    }
                }
            }
            

            /// <summary>
            /// Also loaded through its field, like EnableStoreLocation below.
            /// </summary>
            public bool TrolleyToMultipleLocations
            {
                get { return _trolleyToMultipleLocations; }
                set
                {
                    if (_trolleyToMultipleLocations != value)
                    {
                        _trolleyToMultipleLocations = value;
                        RaisePropertyChanged(() => TrolleyToMultipleLocations);

                    }
                }
            }

            public bool EnableStoreLocation
            {
                get { return _enableStoreLocation; }
                set
                {
                    if (_enableStoreLocation != value)
                    {
                        _enableStoreLocation = value;
                        RaisePropertyChanged(() => EnableStoreLocation);

                    }
                }
            }

            /// <summary>
            /// Backed by _selectTransferPointIssue and stored under the SelectTransferPointAtIssue
            /// code; the names of the property and the code differ.
            /// </summary>
            public bool TransferPointIssue
            {
                get { return _selectTransferPointIssue; }
                set
                {
                    if (_selectTransferPointIssue != value)
                    {
                        _selectTransferPointIssue = value;
                        RaisePropertyChanged(() => TransferPointIssue);

                    }
                }
            }

            public bool CostCentreIssue
            {
                get { return _selectCostCentreIssue; }
                set
                {
                    if (_selectCostCentreIssue != value)
                    {
                        _selectCostCentreIssue = value;
                        RaisePropertyChanged(() => CostCentreIssue);

                    }
                }
            }

            public bool DefaultTransferPoint
            {
                get { return _selectDefaultTransferPoint; }
                set
                {
                    if (_selectDefaultTransferPoint != value)
                    {
                        _selectDefaultTransferPoint = value;
                        RaisePropertyChanged(() => DefaultTransferPoint);

                    }
                }
            }

            public bool TransferBetweenLocations
            {
                get { return _transferBetweenLocations; }
                set
                {
                    if (_transferBetweenLocations != value)
                    {
                        _transferBetweenLocations = value;
                        RaisePropertyChanged(() => TransferBetweenLocations);

                    }
                }
            }

            public bool ReceivePack
            {
                get { return _receivePack; }
                set
                {
                    if (_receivePack != value)
                    {
                        _receivePack = value;
                        RaisePropertyChanged(() => ReceivePack);
                        // Only a change to false clears the mandatory flag. Example: with
                        // ReceivePack and ReceivePackMandatory both true, setting ReceivePack to
                        // false also sets ReceivePackMandatory to false and raises both
                        // notifications; setting ReceivePack back to true leaves
                        // ReceivePackMandatory false.
                        if (!_receivePack)
                        {
                            ReceivePackMandatory = false;
                        }
                    }
                }
            }

            /// <summary>
            /// The setter does not consult ReceivePack. The link runs only from ReceivePack to this
            /// flag.
            /// </summary>
            public bool ReceivePackMandatory
            {
                get { return _receivePackMandatory; }
                set
                {
                    if (_receivePackMandatory != value)
                    {
                        _receivePackMandatory = value;
                        RaisePropertyChanged(() => ReceivePackMandatory);

                    }
                }
            }

            public bool CreditPreviousIssue
            {
                get { return _creditPreviousIssue; }
                set
                {
                    if (_creditPreviousIssue != value)
                    {
                        _creditPreviousIssue = value;
                        RaisePropertyChanged(() => CreditPreviousIssue);
                        // Turning CreditPreviousIssue off clears the three dependent options
                        // through their setters, and each setter raises its own PropertyChanged.
                        // Turning it back on restores none of them.
                        if (!_creditPreviousIssue)
                        {
                            CancelLastDespatch = false;
                            CreditAndLeaveOffsite = false;
                            CreditAndReturn = false;
                        }
                    }
                }
            }

            /// <summary>
            /// Can be set on its own, and is cleared whenever CreditPreviousIssue changes to false.
            /// </summary>
            public bool CancelLastDespatch
            {
                get { return _cancelLastDespatch; }
                set
                {
                    if (_cancelLastDespatch != value)
                    {
                        _cancelLastDespatch = value;
                        RaisePropertyChanged(() => CancelLastDespatch);

                    }
                }
            }

            public bool CreditAndLeaveOffsite
            {
                get { return _creditAndLeaveOffsite; }
                set
                {
                    if (_creditAndLeaveOffsite != value)
                    {
                        _creditAndLeaveOffsite = value;
                        RaisePropertyChanged(() => CreditAndLeaveOffsite);

                    }
                }
            }

            public bool CreditAndReturn
            {
                get { return _creditAndReturn; }
                set
                {
                    if (_creditAndReturn != value)
                    {
                        _creditAndReturn = value;
                        RaisePropertyChanged(() => CreditAndReturn);

                    }
                }
            }
            // Barcode Options
            #region BarcodeOptions
            public bool NoAutoclaveRaiseWarning
            {
                get { return _noAutoclaveRaiseWarning; }
                set
                {
                    // The warning and fail setters do not update each other. The fail flag is
                    // derived from the warning flag only in the constructor.
                    if (_noAutoclaveRaiseWarning != value)
                    {
                        _noAutoclaveRaiseWarning = value;
                        RaisePropertyChanged(() => NoAutoclaveRaiseWarning);

                    }
                }
            }

            /// <summary>
            /// Not written back by UpdateBaseModel; after loading it holds the inverse of the
            /// warning flag until it is set here.
            /// </summary>
            public bool NoAutoclaveRaiseFail
            {
                get { return _noAutoclaveRaiseFail; }
                set
                {
                    if (_noAutoclaveRaiseFail != value)
                    {
                        _noAutoclaveRaiseFail = value;
                        RaisePropertyChanged(() => NoAutoclaveRaiseFail);

                    }
                }
            }

            public bool AllowLocationRecords
            {
                get { return _allowLocateRecords; }
                set
                {
                    if (_allowLocateRecords != value)
                    {
                        _allowLocateRecords = value;
                        RaisePropertyChanged(() => AllowLocationRecords);

                    }
                }
            }

            public bool AllowMissingItems
            {
                get { return _allowMissingItems; }
                set
                {
                    if (_allowMissingItems != value)
                    {
                        _allowMissingItems = value;
                        RaisePropertyChanged(() => AllowMissingItems);

                    }
                }
            }

            public bool AllowLockPacks
            {
                get { return _allowLockPacks; }
                set
                {
                    if (_allowLockPacks != value)
                    {
                        _allowLockPacks = value;
                        RaisePropertyChanged(() => AllowLockPacks);

                    }
                }
            }

            public bool AllowUnlockPacks
            {
                get { return _allowUnlockPacks; }
                set
                {
                    if (_allowUnlockPacks != value)
                    {
                        _allowUnlockPacks = value;
                        RaisePropertyChanged(() => AllowUnlockPacks);

                    }
                }
            }

            public bool AllowTemporaryPriorities
            {
                get { return _allowTemporaryPriorities; }
                set
                {
                    if (_allowTemporaryPriorities != value)
                    {
                        _allowTemporaryPriorities = value;
                        RaisePropertyChanged(() => AllowTemporaryPriorities);

                    }
                }
            }

            /// <summary>
            /// The property name is spelled AllowPermenantPriorities, but it is backed by
            /// _allowPermanentPriorities and the CommandMenuPermanentPriority code.
            /// </summary>
            public bool AllowPermenantPriorities
            {
                get { return _allowPermanentPriorities; }
                set
                {
                    if (_allowPermanentPriorities != value)
                    {
                        _allowPermanentPriorities = value;
                        RaisePropertyChanged(() => AllowPermenantPriorities);

                    }
                }
            }

            public bool AllowRemovePriorities
            {
                get { return _allowRemovePriorities; }
                set
                {
                    if (_allowRemovePriorities != value)
                    {
                        _allowRemovePriorities = value;
                        RaisePropertyChanged(() => AllowRemovePriorities);

                    }
                }
            }

            public bool AllowNonConformance
            {
                get { return _allowNonConformance; }
                set
                {
                    if (_allowNonConformance != value)
                    {
                        _allowNonConformance = value;
                        RaisePropertyChanged(() => AllowNonConformance);

                    }
                }
            }

            public bool AllowImageAssist
            {
                get { return _allowImageAndDocumentAssist; }
                set
                {
                    if (_allowImageAndDocumentAssist != value)
                    {
                        _allowImageAndDocumentAssist = value;
                        RaisePropertyChanged(() => AllowImageAssist);

                    }
                }
            }

            public bool AllowSendMessage
            {
                get { return _allowSendMessage; }
                set
                {
                    if (_allowSendMessage != value)
                    {
                        _allowSendMessage = value;
                        RaisePropertyChanged(() => AllowSendMessage);

                    }
                }
            }
            #endregion
            // Trolley Options
            public bool AllowDeconCert
            {
                // Loaded by a direct field write, as are the other trolley options, so no
                // notification fires for them during construction.
                get { return _allowDeconCert; }
                set
                {
                    if (_allowDeconCert != value)
                    {
                        _allowDeconCert = value;
                        RaisePropertyChanged(() => AllowDeconCert);

                    }
                }
            }

            public bool ShowTheatreGroupSummary
            {
                get { return _showTheatreGroupSummary; }
                set
                {
                    if (_showTheatreGroupSummary != value)
                    {
                        _showTheatreGroupSummary = value;
                        RaisePropertyChanged(() => ShowTheatreGroupSummary);

                    }
                }
            }

            public bool AllowTrolleyQuickIssue
            {
                get { return _allowTrolleyQuickIssue; }
                set
                {
                    if (_allowTrolleyQuickIssue != value)
                    {
                        _allowTrolleyQuickIssue = value;
                        RaisePropertyChanged(() => AllowTrolleyQuickIssue);

                    }
                }
            }

            public bool ChargeForMissingItems
            {
                get { return _chargeForMissingItems; }
                set
                {
                    if (_chargeForMissingItems != value)
                    {
                        _chargeForMissingItems = value;
                        RaisePropertyChanged(() => ChargeForMissingItems);

                    }
                }
            }

            public bool CalculateDurationOnAutoclaveUnload
            {
                get { return _calculateDurationOnAutoclaveUnload; }
                set
                {
                    if (_calculateDurationOnAutoclaveUnload != value)
                    {
                        _calculateDurationOnAutoclaveUnload = value;
                        RaisePropertyChanged(() => CalculateDurationOnAutoclaveUnload);

                    }
                }
            }

            public bool CheckTheatreStockGroup
            {
                get { return _checkTheatreStockGroup; }
                set
                {
                    if (_checkTheatreStockGroup != value)
                    {
                        _checkTheatreStockGroup = value;
                        RaisePropertyChanged(() => CheckTheatreStockGroup);

                    }
                }
            }

            public bool AllowPackExtraProcess
            {
                get { return _allowPackExtraProcess; }
                set
                {
                    if (_allowPackExtraProcess != value)
                    {
                        _allowPackExtraProcess = value;
                        RaisePropertyChanged(() => AllowPackExtraProcess);

                    }
                }
            }

            /// <summary>
            /// Uses lifted nullable comparison: going from null to 0 counts as a change and raises
            /// PropertyChanged, while null to null does not. It is saved through
            /// CheckNumericNullable.
            /// </summary>
            public double? TrolleyHeavyWeight
            {
                get { return _trolleyHeavyWeight; }
                set
                {
                    if (_trolleyHeavyWeight != value)
                    {
                        _trolleyHeavyWeight = value;
                        RaisePropertyChanged(() => TrolleyHeavyWeight);

                    }
                }
            }

            /// <summary>
            /// Read-only. It returns the DTO given to the constructor, which DispatchSaveRequest
            /// sends once UpdateBaseModel has written the fields into it.
            /// </summary>
            public SiteSettingsUpdateDTO Model
            {
                get { return _model; }
            }


            /// <summary>
            /// Takes a non-nullable double. A stored null differs from any number, so it is
            /// replaced and the entry is flagged.
            /// </summary>
            private void CheckNumeric(SettingDTO setting, double value)
            {
                if (setting.NumberValue != value)
                {
                    setting.NumberValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Compares as nullable, so null equals null and causes no write, while null against
            /// 3.0 writes 3.0 and flags the entry.
            /// </summary>
            private void CheckNumericNullable(SettingDTO setting, double? value)
            {
                if (setting.NumberValue != value)
                {
                    setting.NumberValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// String inequality compares by value, so two equal texts cause no write; null and an
            /// empty string count as different.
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
            /// Example: with BooleanValue true and a value of false, the entry becomes false and
            /// IsChanged becomes true. With true and true nothing is written and any existing
            /// IsChanged is left as it was. A stored null against false counts as a change.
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
            /// DateTime equality compares ticks, so the same day at a different time of day counts
            /// as a change.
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
            /// Two wrappers over DTOs with the same Id are equal even when their flags differ. A
            /// null argument or an object of another type returns false.
            /// </summary>
            public override bool Equals(object obj)
            {
                SettingsViewModel other = obj as SettingsViewModel;
                if (other != null)
                {
                    return _model.Id.Equals(other._model.Id);
                }
                return false;
            }

            public override int GetHashCode()
            {
                // Hashes the same Id that Equals compares, so equal wrappers always hash alike.
                // _model cannot be null here, because the constructor would already have thrown on
                // model.Settings.
                return _model.Id.GetHashCode();
            }
        }
    }
}

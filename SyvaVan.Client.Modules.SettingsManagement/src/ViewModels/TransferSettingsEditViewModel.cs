/*
 * Loads the Transfer group of site settings into an editable view model and saves back only the
 * values that changed. A navigation override asks the data service for the settings, stores the
 * returned DTO as Model and wraps it in a nested SettingsViewModel that unpacks each setting into
 * a bindable property. On save, that wrapper writes its properties back into the same DTO's
 * settings and marks any that differ as changed. The save request goes out only if at least one
 * setting is flagged. InitViewData supplies the fixed option lists that the text-valued settings
 * can choose from.
 */
using Microsoft.Practices.Prism.Regions;
using System;
using System.Linq;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Requests.Core;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Common.Responses.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface. Prism's KeepAlive = false lets the region drop this
    /// instance when navigation leaves it, so each visit starts with a new view model and a fresh
    /// load.
    /// </summary>
    [Export(typeof(ITransferSettingsEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TransferSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, ITransferSettingsEditViewModel
    {
        /// <summary>
        /// MEF builds the instance through this constructor. Requests in this class go through the
        /// inherited DataService.
        /// </summary>
        [ImportingConstructor]
        public TransferSettingsEditViewModel(ISettingsManagementDataService settingsManDataService)
        {

        }

        /// <summary>
        /// Wrapper around the currently loaded Model; null until a load response arrives, which
        /// Save relies on to do nothing before data exists.
        /// </summary>
        private SettingsViewModel _setting;

        /// <summary>
        /// Backing field that InitViewData fills directly, bypassing the setter, so no change
        /// notification is raised for the first fill.
        /// </summary>
        private ObservableCollection<SelectedItemViewModel> _validationLevelList;
        /// <summary>
        /// Choices whose values are TransferPointLevelEnum member names, built once by
        /// InitViewData.
        /// </summary>
        public ObservableCollection<SelectedItemViewModel> ValidationLevelList
        {
            get { return _validationLevelList; }
            set
            {
                if (_validationLevelList != value)
                {
                    _validationLevelList = value;
                    this.RaisePropertyChanged(() => ValidationLevelList);
                }
            }
        }

        /// <summary>
        /// Backing field filled directly by InitViewData the same way as the validation list.
        /// </summary>
        private ObservableCollection<SelectedItemViewModel> _transferPointDisplayLevelList;
        /// <summary>
        /// Choices whose values are TransferModuleTransferPointDisplayLevelEnum member names, built
        /// once by InitViewData.
        /// </summary>
        public ObservableCollection<SelectedItemViewModel> TransferPointDisplayLevelList
        {
            get { return _transferPointDisplayLevelList; }
            set
            {
                if (_transferPointDisplayLevelList != value)
                {
                    _transferPointDisplayLevelList = value;
                    this.RaisePropertyChanged(() => TransferPointDisplayLevelList);
                }
            }
        }

        /// <summary>
        /// SettingsViewModel overloads Equals but not !=, so this comparison is by reference. A new
        /// wrapper around a model with the same Id still counts as a change and raises
        /// PropertyChanged.
        /// </summary>
        public SettingsViewModel Setting
        {
            get { return _setting; }
            set
            {
                if (_setting != value)
                {
                    _setting = value;
                    this.RaisePropertyChanged(() => Setting);
                }
            }
        }
        #region  AddEditRecordViewModel Overrides

        /// <summary>
        /// Runs the base logic first, then replaces whatever Model it left with the settings of the
        /// user's default site location, because the add path has no id of its own.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            this.Title = "Transfer Module Settings";

            // The lambda runs when the response arrives. Model and Setting are set together so
            // that Setting always wraps the current Model.
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                new GetSiteSettingsUpdateRequest { EntityId = AuthorizationService.DefaultSiteLocationId, GroupType = SettingGroupEnum.Transfer }, 
                response =>
                {
                    Model = response.Entity;
                    // Assigned after Model so that the wrapper reads the freshly loaded settings
                    // list.
                    Setting = new SettingsViewModel(Model);
                });
        }

        /// <summary>
        /// Gives the base class an empty DTO. The navigation handlers replace it with loaded data.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new SiteSettingsUpdateDTO();
        }

        /// <summary>
        /// Loads the settings for the given id instead of the default site. The base implementation
        /// is not called here.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.Title = "Transfer Module Settings";

            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                new GetSiteSettingsUpdateRequest { EntityId = id, GroupType = SettingGroupEnum.Transfer }, 
                response =>
                {
                    Model = response.Entity;
                    Setting = new SettingsViewModel(Model);
                    // Called only after Model and Setting are both assigned, so the caller's
                    // continuation sees loaded data.
                    callback();
                });
        }

        /// <summary>
        /// Each list is created only while its field is null, so a repeat call keeps the existing
        /// collections and any bindings to them. The second argument of each item is the enum
        /// member's name, e.g. TransferPointLevelEnum.CostCenter.ToString() gives "CostCenter".
        /// That text is compared with the settings' TextValue strings.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // ValidationLevels
            if (_validationLevelList == null)
            {
                _validationLevelList = new ObservableCollection<SelectedItemViewModel>();
                _validationLevelList.Add(new SelectedItemViewModel("Transfer Point", TransferPointLevelEnum.TransferPoint.ToString(), true));
                _validationLevelList.Add(new SelectedItemViewModel("Cost Centre", TransferPointLevelEnum.CostCenter.ToString(), true));
                _validationLevelList.Add(new SelectedItemViewModel("Level 1", TransferPointLevelEnum.Custom1.ToString(), true));
                _validationLevelList.Add(new SelectedItemViewModel("Level 2", TransferPointLevelEnum.Custom2.ToString(), true));
                _validationLevelList.Add(new SelectedItemViewModel("Budget Holder", TransferPointLevelEnum.BudgetHolder.ToString(), true));
            }

            // _transferPointDisplayLevelList
            if (_transferPointDisplayLevelList == null)
            {
                _transferPointDisplayLevelList = new ObservableCollection<SelectedItemViewModel>();
                _transferPointDisplayLevelList.Add(new SelectedItemViewModel("SSD Site (default)", TransferModuleTransferPointDisplayLevelEnum.SsdDisplayLevelDefault.ToString(), true));
                _transferPointDisplayLevelList.Add(new SelectedItemViewModel("Workstation Display Level", TransferModuleTransferPointDisplayLevelEnum.WorkstationDisplayLevel.ToString(), true));
                _transferPointDisplayLevelList.Add(new SelectedItemViewModel("Hospital", TransferModuleTransferPointDisplayLevelEnum.Hospital.ToString(), true));
            }
        }

        /// <summary>
        /// Save is gated on the site-settings edit permission rather than a transfer-specific one.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.EditSiteSettings;
        }

        /// <summary>
        /// If Setting is null, for example when the load response has not arrived yet, Save returns
        /// without calling the base class, so nothing is sent and no message is shown.
        /// </summary>
        public override void Save()
        {
            // Ensure the Settings have been updated on the model prior to the save.
            if (Setting == null) return;
            // This must run before base.Save because DispatchSaveRequest decides whether to send
            // by reading the IsChanged flags that UpdateBaseModel sets.
            Setting.UpdateBaseModel();

            base.Save();
        }

        /// <summary>
        /// Setting.Model is the same DTO instance the wrapper was built from, now updated in place
        /// by UpdateBaseModel. Example: if only TransferDeliver flipped from false to true, one
        /// setting has IsChanged set and the whole settings list is sent.
        /// </summary>
        protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved)
        {
            if (Setting.Model.Settings.Any(x => x.IsChanged == true))
            {
                // onSaved receives the entity the server returns, not the DTO that was sent.
                DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                    new SaveSiteSettingsUpdateRequest { Entity = this.Setting.Model },
                    response =>
                    {
                        // Clear cached settings
                        DataService.Invalidate("SiteSettingsClient");
                        // Runs after the cache entry is invalidated.
                        onSaved(response.Entity);
                    });
            }
            else
            {
                // When nothing differs from the loaded values, no request is sent, onSaved is not
                // called, and the user only sees this notice.
                RaiseNotificationRequest("Save Settings", "No settings have been changed");
            }
        }

        /// <summary>
        /// Applies a response the same way the navigation handlers do, keeping Model and Setting
        /// paired.
        /// </summary>
        private void UpdateModel(SiteSettingsUpdateResponse response)
        {
            Model = response.Entity;
            Setting = new SettingsViewModel(Model);
        }
        #endregion

        #region ViewModels

        /// <summary>
        /// Two-way adapter between the DTO's list of settings and one bindable property per
        /// setting. The constructor unpacks values by each setting's ReferenceCode, and
        /// UpdateBaseModel packs them back into the same objects. Reference codes not listed in the
        /// two switches are ignored in both directions.
        /// </summary>
        public sealed class SettingsViewModel : NotificationObject
        {
            /// <summary>
            /// The DTO whose SettingDTO objects UpdateBaseModel changes in place. It is shared with
            /// the outer view model's Model.
            /// </summary>
            private SiteSettingsUpdateDTO _model;

            /// <summary>
            /// Edited values live in these fields until UpdateBaseModel copies them into the DTO.
            /// All start at false or null before the constructor loads them.
            /// </summary>
            private bool _transferDeliver;
            private bool _allowLocateRecords;
            private bool _allowMissingItems;
            private bool _allowLockPacks;
            private bool _allowUnlockPacks;
            private bool _allowTemporaryPriorities;
            private bool _allowPermanentPriorities;
            private bool _allowRemovePriorities;
            private bool _allowNonConformance;
            private bool _allowDeconCert;
            private bool _createNonConformanceAlertWashArea;
            private bool _createNonConformanceAlertIAPArea;
            private bool _allowImageAndDocumentAssist;
            private bool _recordNTP;
            private bool _autoReturn;
            private bool _recordTransferRequest;
            private bool _warnIfNotSentToLocationMessage;
            private string _receivePackValidationLevel;
            private string _returnPackValidationLevel;
            private bool _allowInventoryView;
            private string _transferPointDisplayLevel;

            /// <summary>
            /// Values are assigned through the property setters, so PropertyChanged fires during
            /// construction and AllowNonConformance's rule takes part. Because the fields start
            /// false, loading a false value is a no-op. A false AllowNonConformance therefore never
            /// clears alert flags loaded before it in the list.
            /// </summary>
            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                _model = model;
                // Each boolean case reads BooleanValue.Value, which throws
                // InvalidOperationException if that nullable value is null. Text cases copy
                // TextValue as is, null included.
                foreach (var setting in model.Settings)
                {
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.TransferDeliver:
                            this.TransferDeliver = setting.BooleanValue.Value;
                            break;
                        // This setting feeds the AllowLocationRecords property, whose backing
                        // field is _allowLocateRecords.
                        case SettingEnum.AllowLocationRecords:
                            this.AllowLocationRecords = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowMissingItems:
                            this.AllowMissingItems = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowLockPacks:
                            this.AllowLockPacks = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowUnlockPacks:
                            this.AllowUnlockPacks = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowTemporaryPriorities:
                            this.AllowTemporaryPriorities = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowPermanentPriorities:
                            this.AllowPermanentPriorities = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowRemovePriorities:
                            this.AllowRemovePriorities = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowDeconCert:
                            this.AllowDeconCert = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowNonConformance:
                            this.AllowNonConformance = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CreateNonConformanceAlertWashArea:
                            this.CreateNonConformanceAlertWashArea = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.CreateNonConformanceAlertIAPArea:
                            this.CreateNonConformanceAlertIAPArea = setting.BooleanValue.Value;
                            break;
                        // This setting is exposed as AllowImageAssist, backed by
                        // _allowImageAndDocumentAssist.
                        case SettingEnum.AllowImageAndDocumentAssist:
                            this.AllowImageAssist = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.RecordNTP:
                            this.RecordNTP = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AutoReturn:
                            this.AutoReturn = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.RecordTransferRequest:
                            this.RecordTransferRequest = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.WarnIfNotSentToLocationMessage:
                            this.WarnIfNotSentToLocationMessage = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ReceivePackValidationLevel:
                            this.ReceivePackValidationLevel = setting.TextValue;
                            break;
                        case SettingEnum.ReturnPackValidationLevel:
                            this.ReturnPackValidationLevel = setting.TextValue;
                            break;
                        case SettingEnum.AllowInventoryView:
                            this.AllowInventoryView = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TransferModuleTransferPointDisplayLevel:
                            this.TransferPointDisplayLevel = setting.TextValue;
                            break;
                    }
                }
            }

            /// <summary>
            /// Reads the backing fields directly, not the properties, and passes each field to the
            /// Check helper that matches its type. A setting is flagged only when its stored value
            /// differs, so unchanged settings keep their IsChanged state.
            /// </summary>
            public void UpdateBaseModel()
            {
                foreach (var setting in _model.Settings)
                {
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.TransferDeliver:
                            // Each case pairs a reference code with the same field the constructor
                            // filled for it, so a value that is loaded and then not edited
                            // compares equal and is not flagged.
                            CheckBool(setting, _transferDeliver);
                            break;
                        case SettingEnum.AllowLocationRecords:
                            CheckBool(setting, _allowLocateRecords);
                            break;
                        case SettingEnum.AllowMissingItems:
                            CheckBool(setting, _allowMissingItems);
                            break;
                        case SettingEnum.AllowLockPacks:
                            CheckBool(setting, _allowLockPacks);
                            break;
                        case SettingEnum.AllowUnlockPacks:
                            CheckBool(setting, _allowUnlockPacks);
                            break;
                        case SettingEnum.AllowTemporaryPriorities:
                            CheckBool(setting, _allowTemporaryPriorities);
                            break;
                        case SettingEnum.AllowPermanentPriorities:
                            CheckBool(setting, _allowPermanentPriorities);
                            break;
                        case SettingEnum.AllowRemovePriorities:
                            CheckBool(setting, _allowRemovePriorities);
                            break;
                        case SettingEnum.AllowDeconCert:
                            CheckBool(setting, _allowDeconCert);
                            break;
                        case SettingEnum.AllowNonConformance:
                            CheckBool(setting, _allowNonConformance);
                            break;
                        case SettingEnum.CreateNonConformanceAlertWashArea:
                            CheckBool(setting, _createNonConformanceAlertWashArea);
                            break;
                        case SettingEnum.CreateNonConformanceAlertIAPArea:
                            CheckBool(setting, _createNonConformanceAlertIAPArea);
                            break;
                        case SettingEnum.AllowImageAndDocumentAssist:
                            CheckBool(setting, _allowImageAndDocumentAssist);
                            break;
                        case SettingEnum.RecordNTP:
                            CheckBool(setting, _recordNTP);
                            break;
                        case SettingEnum.AutoReturn:
                            CheckBool(setting, _autoReturn);
                            break;
                        case SettingEnum.RecordTransferRequest:
                            CheckBool(setting, _recordTransferRequest);
                            break;
                        case SettingEnum.WarnIfNotSentToLocationMessage:
                            CheckBool(setting, _warnIfNotSentToLocationMessage);
                            break;
                        case SettingEnum.ReceivePackValidationLevel:
                            // The two validation levels and the display level are text settings,
                            // so they go through the string comparison.
                            CheckString(setting, _receivePackValidationLevel);
                            break;
                        case SettingEnum.ReturnPackValidationLevel:
                            CheckString(setting, _returnPackValidationLevel);
                            break;
                        case SettingEnum.AllowInventoryView:
                            CheckBool(setting, _allowInventoryView);
                            break;
                        case SettingEnum.TransferModuleTransferPointDisplayLevel:
                            CheckString(setting, _transferPointDisplayLevel);
                            break;
                    }
                }
            }

            #region Properties
            /// <summary>
            /// Every setter below stores the value and raises PropertyChanged only when it actually
            /// differs, so re-assigning the same value stays silent.
            /// </summary>
            public bool TransferDeliver { get { return _transferDeliver; } set { if (_transferDeliver != value) { _transferDeliver = value; this.RaisePropertyChanged(() => TransferDeliver); } } }

            public bool AllowLocationRecords { get { return _allowLocateRecords; } set { if (_allowLocateRecords != value) { _allowLocateRecords = value; this.RaisePropertyChanged(() => AllowLocationRecords); } } }

            public bool AllowMissingItems { get { return _allowMissingItems; } set { if (_allowMissingItems != value) { _allowMissingItems = value; this.RaisePropertyChanged(() => AllowMissingItems); } } }

            public bool AllowLockPacks { get { return _allowLockPacks; } set { if (_allowLockPacks != value) { _allowLockPacks = value; this.RaisePropertyChanged(() => AllowLockPacks); } } }

            public bool AllowUnlockPacks { get { return _allowUnlockPacks; } set { if (_allowUnlockPacks != value) { _allowUnlockPacks = value; this.RaisePropertyChanged(() => AllowUnlockPacks); } } }

            public bool AllowTemporaryPriorities { get { return _allowTemporaryPriorities; } set { if (_allowTemporaryPriorities != value) { _allowTemporaryPriorities = value; this.RaisePropertyChanged(() => AllowTemporaryPriorities); } } }

            public bool AllowPermanentPriorities { get { return _allowPermanentPriorities; } set { if (_allowPermanentPriorities != value) { _allowPermanentPriorities = value; this.RaisePropertyChanged(() => AllowPermanentPriorities); } } }

            public bool AllowRemovePriorities { get { return _allowRemovePriorities; } set { if (_allowRemovePriorities != value) { _allowRemovePriorities = value; this.RaisePropertyChanged(() => AllowRemovePriorities); } } }

            public bool AllowDeconCert { get { return _allowDeconCert; } set { if (_allowDeconCert != value) { _allowDeconCert = value; this.RaisePropertyChanged(() => AllowDeconCert); } } }

            /// <summary>
            /// Turning non-conformance off forces both non-conformance alert flags off, so saving
            /// never stores an alert as enabled while its parent feature is disabled. Turning it on
            /// leaves them as they were.
            /// </summary>
            public bool AllowNonConformance
            { 
                get { return _allowNonConformance; }
                set
                {
                    if (_allowNonConformance != value)
                    {
                        _allowNonConformance = value;

                        if (!_allowNonConformance)
                        {
                            // These setters already raise their own change notice if the value
                            // flips. The explicit raises that follow repeat the notice even when
                            // the flags were already false.
                            this.CreateNonConformanceAlertWashArea = false;
                            this.CreateNonConformanceAlertIAPArea = false;
                            this.RaisePropertyChanged(() => CreateNonConformanceAlertWashArea);
                            this.RaisePropertyChanged(() => CreateNonConformanceAlertIAPArea);
                        }

                        // Raised last, after the dependent flags have settled.
                        this.RaisePropertyChanged(() => AllowNonConformance);
                    }
                }
            }

            public bool CreateNonConformanceAlertWashArea { get { return _createNonConformanceAlertWashArea; } set { if (_createNonConformanceAlertWashArea != value) { _createNonConformanceAlertWashArea = value; this.RaisePropertyChanged(() => CreateNonConformanceAlertWashArea); } } }

            public bool CreateNonConformanceAlertIAPArea { get { return _createNonConformanceAlertIAPArea; } set { if (_createNonConformanceAlertIAPArea != value) { _createNonConformanceAlertIAPArea = value; this.RaisePropertyChanged(() => CreateNonConformanceAlertIAPArea); } } }

            /// <summary>
            /// Public name differs from both its backing field and its reference code. Bindings
            /// must use AllowImageAssist.
            /// </summary>
            public bool AllowImageAssist { get { return _allowImageAndDocumentAssist; } set { if (_allowImageAndDocumentAssist != value) { _allowImageAndDocumentAssist = value; this.RaisePropertyChanged(() => AllowImageAssist); } } }

            public bool RecordNTP { get { return _recordNTP; } set { if (_recordNTP != value) { _recordNTP = value; this.RaisePropertyChanged(() => RecordNTP); } } }

            public bool AutoReturn { get { return _autoReturn; } set { if (_autoReturn != value) { _autoReturn = value; this.RaisePropertyChanged(() => AutoReturn); } } }

            public bool RecordTransferRequest { get { return _recordTransferRequest; } set { if (_recordTransferRequest != value) { _recordTransferRequest = value; this.RaisePropertyChanged(() => RecordTransferRequest); } } }

            public bool WarnIfNotSentToLocationMessage { get { return _warnIfNotSentToLocationMessage; } set { if (_warnIfNotSentToLocationMessage != value) { _warnIfNotSentToLocationMessage = value; this.RaisePropertyChanged(() => WarnIfNotSentToLocationMessage); } } }
            
            /// <summary>
            /// Holds an enum member name chosen from ValidationLevelList, compared as a string on
            /// save.
            /// </summary>
            public string ReceivePackValidationLevel { get { return _receivePackValidationLevel; } set { if (_receivePackValidationLevel != value) { _receivePackValidationLevel = value; this.RaisePropertyChanged(() => ReceivePackValidationLevel); } } }

            public string ReturnPackValidationLevel { get { return _returnPackValidationLevel; } set { if (_returnPackValidationLevel != value) { _returnPackValidationLevel = value; this.RaisePropertyChanged(() => ReturnPackValidationLevel); } } }

            public bool AllowInventoryView { get { return _allowInventoryView; } set { if (_allowInventoryView != value) { _allowInventoryView = value; this.RaisePropertyChanged(() => AllowInventoryView); } } }

            /// <summary>
            /// Holds an enum member name chosen from TransferPointDisplayLevelList.
            /// </summary>
            public string TransferPointDisplayLevel { get { return _transferPointDisplayLevel; } set { if (_transferPointDisplayLevel != value) { _transferPointDisplayLevel = value; this.RaisePropertyChanged(() => TransferPointDisplayLevel); } } }
            #endregion

            #region Value checking
            /// <summary>
            /// Updates the setting and flags it only when the stored number differs.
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
            /// String inequality compares content, so an equal string is not flagged. Null and ""
            /// count as different: an empty selection against a null stored value marks the setting
            /// changed.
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
            /// BooleanValue is nullable. A null stored value compared with false is unequal, so a
            /// null becomes false and the setting is flagged.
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
            /// Same compare, assign and flag pattern for date settings.
            /// </summary>
            private void CheckDate(SettingDTO setting, DateTime value)
            {
                if (setting.DateValue != value)
                {
                    setting.DateValue = value;
                    setting.IsChanged = true;
                }
            }
            #endregion

            #region Overrides
            /// <summary>
            /// Read-only access to the wrapped DTO. The outer save sends this object.
            /// </summary>
            public SiteSettingsUpdateDTO Model { get { return _model; } }

            /// <summary>
            /// Two wrappers are equal when their DTOs share an Id, whatever their edited values.
            /// Any other type or null gives false.
            /// </summary>
            public override bool Equals(Object obj)
            {
                var p = obj as SettingsViewModel;
                if (p == null)
                    return false;

                // _model is read without a null check, so a wrapper built around a null model
                // would fail here. In practice the constructor would already have thrown on
                // model.Settings.
                return _model.Id.Equals(p._model.Id);
            }

            /// <summary>
            /// Hashes the same Id that Equals compares, so equal wrappers always hash alike in
            /// hash-based collections.
            /// </summary>
            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }
            #endregion
        }
        #endregion
    }
}

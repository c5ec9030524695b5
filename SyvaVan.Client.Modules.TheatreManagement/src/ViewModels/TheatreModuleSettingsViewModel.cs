/*
 * Edits the Theatre group of a site's settings. Opening the view sends a request for the settings
 * DTO, and the reply becomes the base class's Model. The nested SettingsViewModel then copies each
 * setting code it knows into a bindable property. On save, UpdateBaseModel writes those values
 * back into the same DTO's entries and flags only the ones that differ. DispatchSaveRequest sends
 * the whole DTO only when at least one entry is flagged, then invalidates the cached client site
 * settings. Model and Setting.Model are the same DTO instance, which is why the write-back reaches
 * the entity that gets saved.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Requests.Core;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface. Because KeepAlive is false, Prism removes the view from
    /// its region when the user navigates away, so each visit builds a fresh view model and reloads
    /// the settings.
    /// </summary>
    [Export(typeof(ITheatreModuleSettingsViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreModuleSettingsViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, ITheatreModuleSettingsViewModel
    {
        #region SettingViewModel

        /// <summary>
        /// Bindable wrapper over one SiteSettingsUpdateDTO that keeps its own copy of each setting
        /// value in a field. UI edits therefore leave the DTO untouched until UpdateBaseModel runs.
        /// Settings entries whose code has no case here are neither read nor written.
        /// </summary>
        public sealed class SettingsViewModel : NotificationObject
        {
            #region Fields
            /// <summary>
            /// Every field starts at false or zero, and keeps that value when the DTO has no entry
            /// with the matching code.
            /// </summary>
            bool _recordInputNormalMode = false;
            bool _recordInputQuickMode = false;
            bool _allowLocateRecords = false;
            bool _allowNonConformance = false;
            bool _allowImageDocumentAssist = false;
            bool _enableBedsideClean = false;
            bool _bedsideCleanScopeOnly = false;
            bool _allowTemporaryPriorities = false;
            bool _allowPermanentPriorities = false;
            bool _allowRemovePriorities = false;
            bool _allowInventoryView = false;
            bool _allowStockGridView = false;
            bool _allowDeconCert = false;
            bool _confirmPatientID = false;
            bool _providePrintedSheetOnSignOff = false;
            bool _nameInputKeyboard = false;
            bool _nameInputSSDBarcode = false;
            bool _nameInputTheatreBarcode = false;
            bool _restrictNoofUnsignedRecords = false;
            /// <summary>
            /// The two unsigned-record limits and the auto-expire period are whole numbers held as
            /// long. The DTO stores them in NumberValue, and they are written back through
            /// CheckNumeric as double.
            /// </summary>
            long _maxUnsignedRecordsUntilWarningMessage = 0;
            long _maxUnsignedRecordsAllowed = 0;
            bool _ignoreExpiryDate = false;
            bool _allowSessionUser = false;
            bool _patientPrompt = false;
            bool _nonConformAlertWashArea = false;
            bool _nonConformAlertIAP = false;
            bool _allowStockDetailPrompt = false;
            bool _allowAutoExpire = false;
            long _autoExpirePeriod = 0;
            bool _autoExpireWithPacks = false;
            bool _autoExpireWithPatient = false;
            bool _autoExpireWithTheatre = false;

            /// <summary>
            /// The DTO passed to the constructor, kept by reference. UpdateBaseModel changes its
            /// Settings entries in place, and Model hands this same instance back for saving.
            /// </summary>
            SiteSettingsUpdateDTO _model;
            #endregion

            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                _model = model;
                // Walks model.Settings once and routes each entry by its ReferenceCode, so both
                // model and its Settings must be non-null or the foreach throws. Values go through
                // the properties. Every field starts at false or 0, so a loaded false or 0 raises
                // no PropertyChanged, while a loaded true or non-zero value does. If two entries
                // share a code, the later one wins.
                foreach (var setting in model.Settings)
                {
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                       
                        // Boolean settings are read from BooleanValue and numeric ones from
                        // NumberValue. Each cast assumes that an entry with this code carries its
                        // value in the matching slot.
                        case SettingEnum.RecordEntry_NormalMode: RecordInputNormalMode = (bool)setting.BooleanValue; break;
                        case SettingEnum.RecordEntry_QuickMode: RecordInputQuickMode = (bool)setting.BooleanValue; break;
                        case SettingEnum.RecordEntry_AllowLocateRecords: AllowLocateRecords = (bool)setting.BooleanValue; break;
                        case SettingEnum.RecordEntry_AllowNonConformance: AllowNonConformance = (bool)setting.BooleanValue; break;
                        case SettingEnum.RecordEntry_AllowImageDocumentAssist: AllowImageDocumentAssist = (bool)setting.BooleanValue; break;

                        case SettingEnum.WashArea_EnableBedsideClean: EnableBedsideClean = (bool)setting.BooleanValue; break;
                        case SettingEnum.WashArea_BedsideCleanScopeOnly: BedsideCleanScopeOnly = (bool)setting.BooleanValue; break;

                        case SettingEnum.SSD_AllowTemporaryPriorities: AllowTemporaryPriorities = (bool)setting.BooleanValue; break;
                        case SettingEnum.SSD_AllowPermanentPriorities: AllowPermanentPriorities = (bool)setting.BooleanValue; break;
                        case SettingEnum.SSD_AllowRemovePriorities: AllowRemovePriorities = (bool)setting.BooleanValue; break;
                        case SettingEnum.SSD_AllowInventoryView: AllowInventoryView = (bool)setting.BooleanValue; break;
                        case SettingEnum.SSD_AllowStockGridView: AllowStockGridView = (bool)setting.BooleanValue; break;
                        case SettingEnum.SSD_AllowDeconCert: AllowDeconCert = (bool)setting.BooleanValue; break;

                        case SettingEnum.SignOff_ConfirmPatientID: ConfirmPatientID = (bool)setting.BooleanValue; break;
                        case SettingEnum.SignOff_ProvidePrintedSheetOnSignOff: ProvidePrintedSheetOnSignOff = (bool)setting.BooleanValue; break;
                        case SettingEnum.SignOff_NameInputKeyboard: NameInputKeyboard = (bool)setting.BooleanValue; break;
                        case SettingEnum.SignOff_NameInputSSDBarcode: NameInputSSDBarcode = (bool)setting.BooleanValue; break;
                        case SettingEnum.SignOff_NameInputTheatreBarcode: NameInputTheatreBarcode = (bool)setting.BooleanValue; break;
                        case SettingEnum.SignOff_RestrictNoofUnsignedRecords: RestrictNoofUnsignedRecords = (bool)setting.BooleanValue; break;
                        // The cast to long drops any fraction of NumberValue, so 3.7 loads as 3.
                        case SettingEnum.SignOff_MaxUnsignedRecordsUntilWarningMessage: MaxUnsignedRecordsUntilWarningMessage = (long)setting.NumberValue; break;
                        case SettingEnum.SignOff_MaxUnsignedRecordsAllowed: MaxUnsignedRecordsAllowed = (long)setting.NumberValue; break;
                        case SettingEnum.SignOff_IgnoreExpiryDate: IgnoreExpiryDate = (bool)setting.BooleanValue; break;
                        case SettingEnum.SignOff_AllowSessionUser: AllowSessionUser = (bool)setting.BooleanValue; break;
                        case SettingEnum.SignOff_PatientPrompt: PatientPrompt = (bool)setting.BooleanValue; break;
                        case SettingEnum.SignOff_NonConformAlertWashArea: NonConformAlertWashArea = (bool)setting.BooleanValue; break;
                        case SettingEnum.SignOff_NonConformAlertIAP: NonConformAlertIAP = (bool)setting.BooleanValue; break;
                        case SettingEnum.SignOff_AllowStockDetailPrompt: AllowStockDetailPrompt = (bool)setting.BooleanValue; break;

                        case SettingEnum.Theatre_AllowAutoExpire: AllowAutoExpire = (bool)setting.BooleanValue; break;
                        // The cast to int drops any fraction before the value widens into the long
                        // property, so 2.9 loads as 2.
                        case SettingEnum.Theatre_AutoExpirePeriod: AutoExpirePeriod = (int)setting.NumberValue; break;
                        case SettingEnum.Theatre_AutoExpireWithPacks: AutoExpireWithPacks = (bool)setting.BooleanValue; break;
                        case SettingEnum.Theatre_AutoExpireWithPatient: AutoExpireWithPatient = (bool)setting.BooleanValue; break;
                        case SettingEnum.Theatre_AutoExpireWithTheatre: AutoExpireWithTheatre = (bool)setting.BooleanValue; break;
                    }
                }
            }

            /// <summary>
            /// Copies the edited field values back into the DTO entries with the same codes. Each
            /// Check helper compares the entry's current value with the field and, only when they
            /// differ, stores the field and sets IsChanged. Nothing here clears IsChanged, so a
            /// flag set by an earlier call stays set. A second call with no edits in between
            /// changes nothing.
            /// </summary>
            public void UpdateBaseModel()
            {
                foreach (var setting in _model.Settings)
                {
                    switch (setting.SettingDefinition.ReferenceCode)
                    { 
                        // Reads the backing fields rather than the properties; both hold the same
                        // value, because the setters only write to the field.
                        case SettingEnum.RecordEntry_NormalMode: CheckBool(setting, _recordInputNormalMode); break;
                        case SettingEnum.RecordEntry_QuickMode: CheckBool(setting, _recordInputQuickMode); break;
                        case SettingEnum.RecordEntry_AllowLocateRecords: CheckBool(setting, _allowLocateRecords); break;
                        case SettingEnum.RecordEntry_AllowNonConformance: CheckBool(setting, _allowNonConformance); break;
                        case SettingEnum.RecordEntry_AllowImageDocumentAssist: CheckBool(setting, _allowImageDocumentAssist); break;

                        case SettingEnum.WashArea_EnableBedsideClean: CheckBool(setting, _enableBedsideClean); break;
                        case SettingEnum.WashArea_BedsideCleanScopeOnly: CheckBool(setting, _bedsideCleanScopeOnly); break;

                        case SettingEnum.SSD_AllowTemporaryPriorities: CheckBool(setting, _allowTemporaryPriorities); break;
                        case SettingEnum.SSD_AllowPermanentPriorities: CheckBool(setting, _allowPermanentPriorities); break;
                        case SettingEnum.SSD_AllowRemovePriorities: CheckBool(setting, _allowRemovePriorities); break;
                        case SettingEnum.SSD_AllowInventoryView: CheckBool(setting, _allowInventoryView); break;
                        case SettingEnum.SSD_AllowStockGridView: CheckBool(setting, _allowStockGridView); break;
                        case SettingEnum.SSD_AllowDeconCert: CheckBool(setting, _allowDeconCert); break;

                        case SettingEnum.SignOff_ConfirmPatientID: CheckBool(setting, _confirmPatientID); break;
                        case SettingEnum.SignOff_ProvidePrintedSheetOnSignOff: CheckBool(setting, _providePrintedSheetOnSignOff); break;
                        case SettingEnum.SignOff_NameInputKeyboard: CheckBool(setting, _nameInputKeyboard); break;
                        case SettingEnum.SignOff_NameInputSSDBarcode: CheckBool(setting, _nameInputSSDBarcode); break;
                        case SettingEnum.SignOff_NameInputTheatreBarcode: CheckBool(setting, _nameInputTheatreBarcode); break;
                        case SettingEnum.SignOff_RestrictNoofUnsignedRecords: CheckBool(setting, _restrictNoofUnsignedRecords); break;
                        // The long field widens to double for CheckNumeric. With NumberValue 5 and
                        // a field of 5 the entry is left alone, while a field of 7 stores 7.0 and
                        // flags the entry.
                        case SettingEnum.SignOff_MaxUnsignedRecordsUntilWarningMessage: CheckNumeric(setting, _maxUnsignedRecordsUntilWarningMessage); break;
                        case SettingEnum.SignOff_MaxUnsignedRecordsAllowed: CheckNumeric(setting, _maxUnsignedRecordsAllowed); break;
                        case SettingEnum.SignOff_IgnoreExpiryDate: CheckBool(setting, _ignoreExpiryDate); break;
                        case SettingEnum.SignOff_AllowSessionUser: CheckBool(setting, _allowSessionUser); break;
                        case SettingEnum.SignOff_PatientPrompt: CheckBool(setting, _patientPrompt); break;
                        case SettingEnum.SignOff_NonConformAlertWashArea: CheckBool(setting, _nonConformAlertWashArea); break;
                        case SettingEnum.SignOff_NonConformAlertIAP: CheckBool(setting, _nonConformAlertIAP); break;
                        case SettingEnum.SignOff_AllowStockDetailPrompt: CheckBool(setting, _allowStockDetailPrompt); break;

                        case SettingEnum.Theatre_AllowAutoExpire: CheckBool(setting, _allowAutoExpire); break;
                        case SettingEnum.Theatre_AutoExpirePeriod: CheckNumeric(setting, _autoExpirePeriod); break;
                        case SettingEnum.Theatre_AutoExpireWithPacks: CheckBool(setting, _autoExpireWithPacks); break;
                        case SettingEnum.Theatre_AutoExpireWithPatient: CheckBool(setting, _autoExpireWithPatient); break;
                        case SettingEnum.Theatre_AutoExpireWithTheatre: CheckBool(setting, _autoExpireWithTheatre); break;
                    }
                }
            }

            /// <summary>
            /// Each setter stores the value and raises PropertyChanged only when it actually
            /// differs, so rebinding the same value causes no notification.
            /// </summary>
            public bool RecordInputNormalMode { get { return _recordInputNormalMode; } set { if (_recordInputNormalMode != value) { _recordInputNormalMode = value; RaisePropertyChanged(() => RecordInputNormalMode); } } }
            public bool RecordInputQuickMode { get { return _recordInputQuickMode; } set { if (_recordInputQuickMode != value) { _recordInputQuickMode = value; RaisePropertyChanged(() => RecordInputQuickMode); } } }
            public bool AllowLocateRecords { get { return _allowLocateRecords; } set { if (_allowLocateRecords != value) { _allowLocateRecords = value; RaisePropertyChanged(() => AllowLocateRecords); } } }
            public bool AllowNonConformance { get { return _allowNonConformance; } set { if (_allowNonConformance != value) { _allowNonConformance = value; RaisePropertyChanged(() => AllowNonConformance); } } }
            public bool AllowImageDocumentAssist { get { return _allowImageDocumentAssist; } set { if (_allowImageDocumentAssist != value) { _allowImageDocumentAssist = value; RaisePropertyChanged(() => AllowImageDocumentAssist); } } }

            public bool EnableBedsideClean { get { return _enableBedsideClean; } set { if (_enableBedsideClean != value) { _enableBedsideClean = value; RaisePropertyChanged(() => EnableBedsideClean); } } }
            public bool BedsideCleanScopeOnly { get { return _bedsideCleanScopeOnly; } set { if (_bedsideCleanScopeOnly != value) { _bedsideCleanScopeOnly = value; RaisePropertyChanged(() => BedsideCleanScopeOnly); } } }

            public bool AllowTemporaryPriorities { get { return _allowTemporaryPriorities; } set { if (_allowTemporaryPriorities != value) { _allowTemporaryPriorities = value; RaisePropertyChanged(() => AllowTemporaryPriorities); } } }
            public bool AllowPermanentPriorities { get { return _allowPermanentPriorities; } set { if (_allowPermanentPriorities != value) { _allowPermanentPriorities = value; RaisePropertyChanged(() => AllowPermanentPriorities); } } }
            public bool AllowRemovePriorities { get { return _allowRemovePriorities; } set { if (_allowRemovePriorities != value) { _allowRemovePriorities = value; RaisePropertyChanged(() => AllowRemovePriorities); } } }
            public bool AllowInventoryView { get { return _allowInventoryView; } set { if (_allowInventoryView != value) { _allowInventoryView = value; RaisePropertyChanged(() => AllowInventoryView); } } }
            public bool AllowStockGridView { get { return _allowStockGridView; } set { if (_allowStockGridView != value) { _allowStockGridView = value; RaisePropertyChanged(() => AllowStockGridView); } } }
            public bool AllowDeconCert { get { return _allowDeconCert; } set { if (_allowDeconCert != value) { _allowDeconCert = value; RaisePropertyChanged(() => AllowDeconCert); } } }

            public bool ConfirmPatientID { get { return _confirmPatientID; } set { if (_confirmPatientID != value) { _confirmPatientID = value; RaisePropertyChanged(() => ConfirmPatientID); } } }
            public bool ProvidePrintedSheetOnSignOff { get { return _providePrintedSheetOnSignOff; } set { if (_providePrintedSheetOnSignOff != value) { _providePrintedSheetOnSignOff = value; RaisePropertyChanged(() => ProvidePrintedSheetOnSignOff); } } }
            public bool NameInputKeyboard { get { return _nameInputKeyboard; } set { if (_nameInputKeyboard != value) { _nameInputKeyboard = value; RaisePropertyChanged(() => NameInputKeyboard); } } }
            public bool NameInputSSDBarcode { get { return _nameInputSSDBarcode; } set { if (_nameInputSSDBarcode != value) { _nameInputSSDBarcode = value; RaisePropertyChanged(() => NameInputSSDBarcode); } } }
            public bool NameInputTheatreBarcode { get { return _nameInputTheatreBarcode; } set { if (_nameInputTheatreBarcode != value) { _nameInputTheatreBarcode = value; RaisePropertyChanged(() => NameInputTheatreBarcode); } } }
            public bool RestrictNoofUnsignedRecords { get { return _restrictNoofUnsignedRecords; } set { if (_restrictNoofUnsignedRecords != value) { _restrictNoofUnsignedRecords = value; RaisePropertyChanged(() => RestrictNoofUnsignedRecords); } } }
            /// <summary>
            /// These limits accept any long, including zero and negative values; no range check is
            /// made here.
            /// </summary>
            public long MaxUnsignedRecordsUntilWarningMessage { get { return _maxUnsignedRecordsUntilWarningMessage; } set { if (_maxUnsignedRecordsUntilWarningMessage != value) { _maxUnsignedRecordsUntilWarningMessage = value; RaisePropertyChanged(() => MaxUnsignedRecordsUntilWarningMessage); } } }
            public long MaxUnsignedRecordsAllowed { get { return _maxUnsignedRecordsAllowed; } set { if (_maxUnsignedRecordsAllowed != value) { _maxUnsignedRecordsAllowed = value; RaisePropertyChanged(() => MaxUnsignedRecordsAllowed); } } }
            public bool IgnoreExpiryDate { get { return _ignoreExpiryDate; } set { if (_ignoreExpiryDate != value) { _ignoreExpiryDate = value; RaisePropertyChanged(() => IgnoreExpiryDate); } } }
            public bool AllowSessionUser { get { return _allowSessionUser; } set { if (_allowSessionUser != value) { _allowSessionUser = value; RaisePropertyChanged(() => AllowSessionUser); } } }
            public bool PatientPrompt { get { return _patientPrompt; } set { if (_patientPrompt != value) { _patientPrompt = value; RaisePropertyChanged(() => PatientPrompt); } } }
            public bool NonConformAlertWashArea { get { return _nonConformAlertWashArea; } set { if (_nonConformAlertWashArea != value) { _nonConformAlertWashArea = value; RaisePropertyChanged(() => NonConformAlertWashArea); } } }
            public bool NonConformAlertIAP { get { return _nonConformAlertIAP; } set { if (_nonConformAlertIAP != value) { _nonConformAlertIAP = value; RaisePropertyChanged(() => NonConformAlertIAP); } } }
            public bool AllowStockDetailPrompt { get { return _allowStockDetailPrompt; } set { if (_allowStockDetailPrompt != value) { _allowStockDetailPrompt = value; RaisePropertyChanged(() => AllowStockDetailPrompt); } } }

            public bool AllowAutoExpire { get { return _allowAutoExpire; } set { if (_allowAutoExpire != value) { _allowAutoExpire = value; RaisePropertyChanged(() => AllowAutoExpire); } } }
            public long AutoExpirePeriod { get { return _autoExpirePeriod; } set { if (_autoExpirePeriod != value) { _autoExpirePeriod = value; RaisePropertyChanged(() => AutoExpirePeriod); } } }
            public bool AutoExpireWithPacks { get { return _autoExpireWithPacks; } set { if (_autoExpireWithPacks != value) { _autoExpireWithPacks = value; RaisePropertyChanged(() => AutoExpireWithPacks); } } }
            public bool AutoExpireWithPatient { get { return _autoExpireWithPatient; } set { if (_autoExpireWithPatient != value) { _autoExpireWithPatient = value; RaisePropertyChanged(() => AutoExpireWithPatient); } } }
            public bool AutoExpireWithTheatre { get { return _autoExpireWithTheatre; } set { if (_autoExpireWithTheatre != value) { _autoExpireWithTheatre = value; RaisePropertyChanged(() => AutoExpireWithTheatre); } } }

            /// <summary>
            /// The same DTO instance that was given to the constructor. DispatchSaveRequest reads
            /// its IsChanged flags and sends it.
            /// </summary>
            public SiteSettingsUpdateDTO Model { get { return _model; } }
            #region Methods
            #region CheckHelpers
            /// <summary>
            /// All the Check helpers follow one pattern: write and mark changed only when the
            /// values differ, so the save step can tell edited entries from untouched ones. The
            /// double comparison is exact, so any difference counts, however small.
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
            /// Same rule for text settings. String != compares content, so null and an empty string
            /// count as different and the entry gets flagged.
            /// </summary>
            private void CheckString(SettingDTO setting, String value)
            {
                if (setting.TextValue != value)
                {
                    setting.TextValue = value;
                    setting.IsChanged = true;
                }
            }
            private void CheckBool(SettingDTO setting, bool value)
            {
                if (setting.BooleanValue != value)
                {
                    setting.BooleanValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// DateTime equality compares only ticks, so two values with the same ticks but a
            /// different Kind count as unchanged.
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
            #endregion
            #region EquatableMethods
            /// <summary>
            /// Two wrappers are equal when their DTOs share the same Id, whatever edited values
            /// they hold. GetHashCode uses that same Id, so equal wrappers hash alike in hashed
            /// collections.
            /// </summary>
            public override bool Equals(Object obj)
            {
                //Check for null and compare run-time types.
                SettingsViewModel setting = obj as SettingsViewModel;
                if (setting != null)
                {
                    return _model.Id.Equals(setting._model.Id);
                }
                else
                    return false;
            }

            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }
            #endregion
        }


        #endregion

        #region Fields & Constructor
        /// <summary>
        /// Null until a settings reply arrives; Save checks for this before calling into it.
        /// </summary>
        SettingsViewModel _setting;

        [ImportingConstructor]
        public TheatreModuleSettingsViewModel()
        {
        }

        #endregion

        /// <summary>
        /// SettingsViewModel overrides Equals but declares no == operator, so the != here compares
        /// references. Assigning a new wrapper over the same DTO therefore still raises the
        /// notification that rebinds the view.
        /// </summary>
        public SettingsViewModel Setting
        {
            get
            {
                return _setting;
            }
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
        /// True only when the active module is SSU; every other module value gives false.
        /// </summary>
        public bool IsModuleAdmin
        {
            get { return AuthorizationService.ActiveModule == ModuleEnum.SSU; }
        }

        /// <summary>
        /// Read from the authorization service on each get, so nothing is cached here and no
        /// PropertyChanged is raised for it.
        /// </summary>
        public bool IsStockModuleLicenced { get { return AuthorizationService.IsStockModuleLicenced; } }

        #region Mapping and Response

        /// <summary>
        /// Even on the add path the settings are fetched, not created, using the default site
        /// location and the Theatre group. The reply is handled asynchronously, so Setting stays
        /// null until it lands and Save does nothing in the meantime.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Theatre Module Settings";
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest { EntityId = AuthorizationService.DefaultSiteLocationId, GroupType = SettingGroupEnum.Theatre }, response =>
            {
                // Model is assigned first and the wrapper is built from it, so both share the
                // reply's DTO and values written back by UpdateBaseModel also land in the base
                // class's Model.
                Model = response.Entity;

                Setting = new SettingsViewModel(Model);
            });
        }

        /// <summary>
        /// An empty DTO serves as the base class's default; both load paths replace it once the
        /// fetched settings arrive.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new SiteSettingsUpdateDTO();
        }

        /// <summary>
        /// Loads the Theatre settings for the given id rather than the default site. The callback
        /// runs only after Model and Setting are set, so the caller continues with a fully built
        /// wrapper.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Theatre Module Settings";

            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest { EntityId = id, GroupType = SettingGroupEnum.Theatre }, response =>
            {
                Model = response.Entity;
                Setting = new SettingsViewModel(Model);
                callback();
            });
        }

        /// <summary>
        /// Saving these settings requires the site-settings edit permission.
        /// </summary>
        protected override Common.Enums.PermissionEnum GetSavePermission()
        {
            return PermissionEnum.Administration_SiteSettingsEdit;
        }
        public override void Save()
        {
            // The edited values are copied into the model's settings before the base save runs,
            // because DispatchSaveRequest decides whether to send anything by reading the
            // IsChanged flags that UpdateBaseModel sets. Reversing these two calls would make
            // every save look unchanged. Nothing is saved until the settings reply has arrived.
            if (Setting == null) return;
            Setting.UpdateBaseModel();
            base.Save();
        }
        /// <summary>
        /// Sends the whole DTO, unchanged entries included, but only when at least one entry is
        /// flagged. On reply it invalidates the data service's SiteSettingsClient key and then
        /// passes the returned entity to onSaved. When nothing is flagged, the user gets a
        /// notification instead and onSaved is never called.
        /// </summary>
        protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved)
        {
            // Changing only AllowInventoryView from false to true flags that single entry, so Any
            // returns true and the request goes out.
            if (Setting.Model.Settings.Any(x => x.IsChanged))
            {
                DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new SaveSiteSettingsUpdateRequest { Entity = Setting.Model }, response =>
                {
                    DataService.Invalidate("SiteSettingsClient");
                    onSaved(response.Entity);
                });
            }
            else
            {
                RaiseNotificationRequest("Save Settings", "No settings have been changed");
            }

        }

        /// <summary>
        /// Replaces Model and then the wrapper from a response, in the same order as the load
        /// paths. This also discards any unsaved edits held in the old wrapper's fields.
        /// </summary>
        private void OnModelUpdated(SiteSettingsUpdateResponse response)
        {
            Model = response.Entity;
            Setting = new SettingsViewModel(Model);
        }

        #endregion
    }
}

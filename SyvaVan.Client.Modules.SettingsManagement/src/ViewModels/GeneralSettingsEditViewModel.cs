/*
 * Loads the general site settings for one site location, shows them as flat bindable properties
 * and writes them back on save. GeneralSettingsEditViewModel fetches a SiteSettingsUpdateDTO
 * through DataService, stores it as Model and wraps that same instance in the nested
 * SettingsViewModel. The nested constructor spreads each SettingDTO into a typed backing field
 * chosen by its reference code. On save, UpdateBaseModel walks the same SettingDTO list, copies
 * each field back and sets IsChanged where the value differs, and DispatchSaveRequest sends the
 * DTO only when some flag is set, invalidating the cached client site settings once the response
 * returns. Groups of exclusive options, such as registration body, patient ID format, lot module,
 * versioning mode and default item action type, are each stored as one text or boolean setting and
 * expanded into several flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Client.Infrastructure.Services;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Not kept alive, so the region drops this view on navigation away and a new instance reloads
    /// the settings on the next visit.
    /// </summary>
    [RegionMemberLifetime(KeepAlive = false), Export(typeof(IGeneralSettingsEditViewModel))]
    public class GeneralSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IGeneralSettingsEditViewModel
    {
        /// <summary>
        /// Wraps one SiteSettingsUpdateDTO as bindable properties. The constructor copies each
        /// setting into a backing field. UpdateBaseModel copies the fields back into the same
        /// SettingDTO objects and sets IsChanged only where a value differs, so a save sends only
        /// real edits.
        /// </summary>
        public sealed class SettingsViewModel : NotificationObject
        {
            /// <summary>
            /// Same instance that Model returns and that is sent on save. UpdateBaseModel changes
            /// its settings in place rather than building a new DTO.
            /// </summary>
            private SiteSettingsUpdateDTO _model; 

            /// <summary>
            /// Holds the MaximumTemperature setting, not a setting named after the field.
            /// PackDefaultTemperature reads and writes it, and the constructor and UpdateBaseModel
            /// reach it under SettingEnum.MaximumTemperature.
            /// </summary>
            private long _packDefaultTemperature;
            /// <summary>
            /// Saved under SettingEnum.RepairText and exposed as ToRepairText. The prefix on the
            /// field and property has no counterpart in the setting code, so search by the code,
            /// not the field name, when tracing this value.
            /// </summary>
            private string _toRepairText;
            private string _editRepairText;
            private string _fromRepairText;
            /// <summary>
            /// Saved under SettingEnum.ServiceText and exposed as ToServiceText, the same pattern
            /// as _toRepairText and RepairText.
            /// </summary>
            private string _toServiceText;
            private string _editServiceText;
            private string _fromServiceText;
            private string _ceNumber;
            /// <summary>
            /// This flag and _registrationBodyUKCA together stand for the single RegistrationBody
            /// text setting. Once that setting has been loaded, exactly one of the two is true,
            /// because SetRegistrationBody sets one and clears the other in every branch.
            /// </summary>
            private bool _registrationBodyCE;
            private bool _registrationBodyUKCA;
            /// <summary>
            /// Stored as a whole number here, while the PackExpiryPeriod setting holds a nullable
            /// number. CheckNumeric widens this field back to double when comparing and writing.
            /// </summary>
            private long _packExpiryPeriod;
            /// <summary>
            /// The only numeric setting kept as a double in the view model, so it is passed to
            /// CheckNumeric without any widening or truncation.
            /// </summary>
            private double _VATRate;
            private bool _showArchivedInInventoryGrid;
            /// <summary>
            /// Each Back/Fore string pair from here down holds one text setting from the colour
            /// region. The text is copied verbatim in both directions, with no parsing or
            /// validation here, so whatever the view writes into the property is what gets saved.
            /// </summary>
            private string _traySetBackValue;
            private string _traySetForeValue;
            /// <summary>
            /// Saved under SettingEnum.PackBackValue and SettingEnum.PackForeValue and exposed as
            /// SoftPackBackValue and SoftPackForeValue. The codes carry no Soft prefix.
            /// </summary>
            private string _softPackBackValue;
            private string _softPackForeValue;
            /// <summary>
            /// Saved under SettingEnum.InstrumentPackBackValue and InstrumentPackForeValue, and
            /// exposed as InstPackBackValue and InstPackForeValue.
            /// </summary>
            private string _instPackBackValue;
            private string _instPackForeValue;
            private string _wardPackBackValue;
            private string _wardPackForeValue;
            /// <summary>
            /// Saved under SettingEnum.SingleBackValue and SingleForeValue, but exposed as
            /// SinglesBackValue and SinglesForeValue with a plural name.
            /// </summary>
            private string _singleBackValue;
            private string _singleForeValue;
            /// <summary>
            /// Saved under SettingEnum.ScopeBackValue and ScopeForeValue, and exposed as
            /// ScopesBackValue and ScopesForeValue.
            /// </summary>
            private string _scopeBackValue;
            private string _scopeForeValue;
            /// <summary>
            /// Saved under SettingEnum.WrapBackValue and WrapForeValue, and exposed as
            /// WrapsBackValue and WrapsForeValue.
            /// </summary>
            private string _wrapBackValue;
            private string _wrapForeValue;
            private string _trayBackValue;
            private string _trayForeValue;
            private string _instrumentBackValue;
            private string _instrumentForeValue;
            private string _polypropyleneBackValue;
            private string _polypropyleneForeValue;
            private string _swabBackValue;
            private string _swabForeValue;
            private string _linenBackValue;
            private string _linenForeValue;
            /// <summary>
            /// Saved under SettingEnum.ExtrasBackValue and ExtrasForeValue. The field name is
            /// singular, while the code and the property are plural.
            /// </summary>
            private string _extraBackValue;
            private string _extraForeValue;
            /// <summary>
            /// Saved under SettingEnum.ConsumablesBackValue and ConsumablesForeValue. The field
            /// name is singular, while the code and the property are plural.
            /// </summary>
            private string _consumableBackValue;
            private string _consumableForeValue;
            /// <summary>
            /// The four rating colour fields are declared Back, Back, Fore, Fore. Each still has
            /// its own case in both switches, so the order of declaration has no effect.
            /// </summary>
            private string _ratingPost1997BackValue;
            private string _ratingSpecialistUseBackValue;
            private string _ratingPost1997ForeValue;
            private string _ratingSpecialistUseForeValue;
            /// <summary>
            /// Loaded and saved under SettingEnum.GIAIValue through the GIAIValue property, as a
            /// plain boolean.
            /// </summary>
            private bool _GIAIValue;
            private bool _enableUserCode;
            /// <summary>
            /// Filled by SetVersioningModuleSetting from the EnableUpdateVersion setting, together
            /// with the two versioning flags below.
            /// </summary>
            private bool _enableUpdateVersion;
            private bool _enableReturnInfoMessage;
            /// <summary>
            /// These four flags stand for the single PatientIdFormat text setting.
            /// SetPatientIdSetting assigns them directly, without the setters, and
            /// UpdatePatientIdSetting turns the first true one back into text.
            /// </summary>
            private bool _patientIdBasicNumeric;
            private bool _patientIdBasicAlphanumeric;
            private bool _patientIdNHSNumeric;
            private bool _patientIdNHSAlphanumeric;
            private bool _checkArchiveForDuplication;
            /// <summary>
            /// Loaded and saved under SettingEnum.LoginUseAdvancedWashAreaMode as a plain boolean.
            /// </summary>
            private bool _loginUseAdvancedWashAreaMode;
            private bool _locateOperatorScan;
            private bool _locateIncludeProductCode;
            private bool _locateIncludeSerialNumber;
            private bool _stockGridSuppressRefresh;
            /// <summary>
            /// This flag and _isLotIncreaseInWashArea stand for the single LotIncreaseModule text
            /// setting, which holds a ModuleEnum name.
            /// </summary>
            private bool _isLotIncreaseInIAP;
            private bool _isLotIncreaseInWashArea;
            /// <summary>
            /// Loaded and saved under SettingEnum.ScanningComplexityRatingEnabled, not a code named
            /// after the field, and exposed as UseComplexityRating.
            /// </summary>
            private bool _useComplexityRating;
            private bool _allowExternalMedia;
            /// <summary>
            /// The non-conformance flags are plain booleans. Each is loaded and saved under the
            /// setting code of the same name through CheckBool.
            /// </summary>
            private bool _nonConformanceTriggerEventInAdmin;
            private bool _nonConformanceTriggerEventInSSD;
            private bool _nonConformanceTriggerEventOffsite;
            private bool _nonConformanceAllowSignOffOnAdd;
            private bool _nonConformanceRestrictSignOffForPatientImpact;
            private bool _nonConformanceOffsiteViewRestrictReason;
            /// <summary>
            /// Loaded and saved under SettingEnum.IncludeDespatchInTheatreStockGroupCount as a
            /// plain boolean.
            /// </summary>
            private bool _includeDespatchInTheatreStockGroupCount;
            private bool _packExtraProcessMultiSelect;
            private bool _packExtraProcessIncludeModule;
            /// <summary>
            /// The on-site and off-site warnings are separate settings, each saved independently
            /// through CheckBool.
            /// </summary>
            private bool _warnOfFailedScanOnSite;
            private bool _warnOfFailedScanOffSite;
            private bool _excludeLockedPacks;
            /// <summary>
            /// This flag and _isVersioningAnyProperty stand for the boolean EnableUpdateVersion
            /// setting. A stored true means any property and a stored false means contents change.
            /// </summary>
            private bool _isVersioningContentsChange;
            private bool _isVersioningAnyProperty;
            /// <summary>
            /// These four flags stand for the SiteLocationItemActionDefaultActionType text setting,
            /// which holds a RepairServiceTypeEnum name. UpdateItemActionDefaultActionTypeSetting
            /// turns them back into text.
            /// </summary>
            private bool _itemActionTypeRepair;
            private bool _itemActionTypeService;
            private bool _itemActionTypeMissing;
            private bool _itemActionTypeNotSet;

            /// <summary>
            /// Settings whose reference code has no case here are ignored and go back unchanged. If
            /// a code appears twice, the later entry wins, because each case overwrites the field.
            /// </summary>
            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                // Kept before the loop so UpdateBaseModel, Model and Equals later work on this
                // very object. A null model, or a model whose Settings is null, throws
                // NullReferenceException at the foreach below.
                _model = model;

                // Numeric and boolean cases read .Value, so a setting stored with a null number or
                // flag makes the constructor throw InvalidOperationException and no view model is
                // created.
                foreach (SettingDTO setting in model.Settings)
                {
                    // A setting whose SettingDefinition is null throws NullReferenceException
                    // here. Most cases assign through the public property setters, so
                    // PropertyChanged is raised for each loaded value while the object is still
                    // being constructed.
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.MaximumTemperature:
                            // The cast truncates any fraction, e.g. 121.7 loads as 121. On save
                            // CheckNumeric then sees 121 against 121.7 and writes 121 back as a
                            // change, even if the user never touched the field.
                            PackDefaultTemperature = (long)setting.NumberValue.Value;
                            break;


                        // Text settings are copied as is, null included. A null stored text gives
                        // a null field, and CheckString later compares null with null as equal, so
                        // an untouched null is not flagged.
                        case SettingEnum.RepairText:
                            ToRepairText = setting.TextValue;
                            break;
                        // Saved back from _editRepairText under the same code.
                        case SettingEnum.EditRepairText:
                            EditRepairText = setting.TextValue;
                            break;
                        // Saved back from _fromRepairText under the same code.
                        case SettingEnum.FromRepairText:
                            FromRepairText = setting.TextValue;
                            break;

                        // Fills ToServiceText. The service texts mirror the three repair texts,
                        // one property per code.
                        case SettingEnum.ServiceText:
                            ToServiceText = setting.TextValue;
                            break;
                        case SettingEnum.EditServiceText:
                            EditServiceText = setting.TextValue;
                            break;
                        case SettingEnum.FromServiceText:
                            FromServiceText = setting.TextValue;
                            break;

                        // Fills CEText, whose backing field _ceNumber is what UpdateBaseModel
                        // compares under this code.
                        case SettingEnum.CENumber:
                            CEText = setting.TextValue;
                            break;

                        case SettingEnum.RegistrationBody:
                            // Turns the stored text into the two exclusive CE/UKCA flags. See
                            // SetRegistrationBody for how unknown text is mapped.
                            SetRegistrationBody(setting.TextValue);
                            break;

                        case SettingEnum.PackExpiryPeriod:
                            // Truncated like the temperature. A stored 30.5 shows as 30 and is
                            // rewritten as 30 on the first save.
                            PackExpiryPeriod = (long)setting.NumberValue.Value;
                            break;

                        case SettingEnum.VATRate:
                            // VATRate stays a double end to end, so it round-trips without the
                            // truncation the long settings get.
                            VATRate = (double)setting.NumberValue.Value;
                            break;

                        // Assigned as a plain boolean, with no other flag depending on it.
                        case SettingEnum.ShowArchivedInInventoryGrid:
                            ShowArchivedInInventoryGrid = setting.BooleanValue.Value;
                            break;
                        // Fills UserCodeValue, because the property is named differently from the
                        // setting code.
                        case SettingEnum.EnableUserCode:
                            UserCodeValue = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.EnableUpdateVersion:
                            // One stored boolean drives three properties: UpdateVersionValue and
                            // the two exclusive versioning options.
                            SetVersioningModuleSetting(setting.BooleanValue);
                            break;

                        // Fills ReturnInfoValue, because the property is named differently from
                        // the setting code.
                        case SettingEnum.EnableReturnInfoValue:
                            ReturnInfoValue = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.SiteLocationItemActionDefaultActionType:
                            // Enum.Parse inside throws if the stored text is null or is not a
                            // RepairServiceTypeEnum name or number.
                            SetItemActionDefaultActionTypeSetting(setting.TextValue);
                            break;

                        case SettingEnum.PatientIdFormat:
                            // Enum.Parse inside throws on null or unrecognised text, so a bad
                            // stored format stops the whole screen from loading.
                            SetPatientIdSetting(setting.TextValue);
                            break;

                        case SettingEnum.LotIncreaseModule:
                            // Text is parsed as a ModuleEnum name. Any parsed value other than
                            // WashAreaModule is treated as in-and-production.
                            SetLotModuleSetting(setting.TextValue);
                            break;

#region Color Settings

                        // Colour cases assign the matching property one to one. When a code
                        // appears twice in the list, the later text replaces the earlier one here.
                        case SettingEnum.TraySetBackValue:
                            TraySetBackValue = setting.TextValue;
                            break;
                        case SettingEnum.TraySetForeValue:
                            TraySetForeValue = setting.TextValue;
                            break;

                        // The PackBackValue code fills SoftPackBackValue, and PackForeValue below
                        // fills SoftPackForeValue.
                        case SettingEnum.PackBackValue:
                            SoftPackBackValue = setting.TextValue;
                            break;
                        case SettingEnum.PackForeValue:
                            SoftPackForeValue = setting.TextValue;
                            break;

                        // The InstrumentPack codes fill the InstPack properties, separate from the
                        // Instrument codes further down.
                        case SettingEnum.InstrumentPackBackValue:
                            InstPackBackValue = setting.TextValue;
                            break;
                        case SettingEnum.InstrumentPackForeValue:
                            InstPackForeValue = setting.TextValue;
                            break;

                        case SettingEnum.WardPackBackValue:
                            WardPackBackValue = setting.TextValue;
                            break;
                        case SettingEnum.WardPackForeValue:
                            WardPackForeValue = setting.TextValue;
                            break;

                        // The Single codes fill the Singles properties.
                        case SettingEnum.SingleBackValue:
                            SinglesBackValue = setting.TextValue;
                            break;
                        case SettingEnum.SingleForeValue:
                            SinglesForeValue = setting.TextValue;
                            break;

                        // The Scope codes fill the Scopes properties.
                        case SettingEnum.ScopeBackValue:
                            ScopesBackValue = setting.TextValue;
                            break;
                        case SettingEnum.ScopeForeValue:
                            ScopesForeValue = setting.TextValue;
                            break;

                        // The Wrap codes fill the Wraps properties.
                        case SettingEnum.WrapBackValue:
                            WrapsBackValue = setting.TextValue;
                            break;
                        case SettingEnum.WrapForeValue:
                            WrapsForeValue = setting.TextValue;
                            break;

                        // Tray colours are separate from the TraySet colours above, with different
                        // codes and different fields.
                        case SettingEnum.TrayBackValue:
                            TrayBackValue = setting.TextValue;
                            break;
                        case SettingEnum.TrayForeValue:
                            TrayForeValue = setting.TextValue;
                            break;

                        // Instrument colours are separate from the InstrumentPack colours above.
                        case SettingEnum.InstrumentBackValue:
                            InstrumentBackValue = setting.TextValue;
                            break;
                        case SettingEnum.InstrumentForeValue:
                            InstrumentForeValue = setting.TextValue;
                            break;

                        // The Extras codes fill the ExtrasBackValue and ExtrasForeValue
                        // properties, which are backed by _extraBackValue and _extraForeValue.
                        case SettingEnum.ExtrasBackValue:
                            ExtrasBackValue = setting.TextValue;
                            break;
                        case SettingEnum.ExtrasForeValue:
                            ExtrasForeValue = setting.TextValue;
                            break;

                        // The Consumables codes fill the ConsumablesBackValue and
                        // ConsumablesForeValue properties, backed by _consumableBackValue and
                        // _consumableForeValue.
                        case SettingEnum.ConsumablesBackValue:
                            ConsumablesBackValue = setting.TextValue;
                            break;
                        case SettingEnum.ConsumablesForeValue:
                            ConsumablesForeValue = setting.TextValue;
                            break;

                        // Polypropylene colours are copied as is, like the other colour pairs.
                        case SettingEnum.PolypropyleneBackValue:
                            PolypropyleneBackValue = setting.TextValue;
                            break;
                        case SettingEnum.PolypropyleneForeValue:
                            PolypropyleneForeValue = setting.TextValue;
                            break;

                        // The Swabs codes fill the SwabsBackValue and SwabsForeValue properties,
                        // backed by _swabBackValue and _swabForeValue.
                        case SettingEnum.SwabsBackValue:
                            SwabsBackValue = setting.TextValue;
                            break;
                        case SettingEnum.SwabsForeValue:
                            SwabsForeValue = setting.TextValue;
                            break;

                        // Linen colours are copied as is, like the other colour pairs.
                        case SettingEnum.LinenBackValue:
                            LinenBackValue = setting.TextValue;
                            break;
                        case SettingEnum.LinenForeValue:
                            LinenForeValue = setting.TextValue;
                            break;

                        // The rating colour cases list Specialist before Post1997. The order of
                        // cases does not matter in a switch; only the order of settings in the
                        // model matters when a code repeats.
                        case SettingEnum.RatingSpecialistUseBackValue:
                            RatingSpecialistUseBackValue = setting.TextValue;
                            break;
                        case SettingEnum.RatingPost1997BackValue:
                            RatingPost1997BackValue = setting.TextValue;
                            break;

                        case SettingEnum.RatingSpecialistUseForeValue:
                            RatingSpecialistUseForeValue = setting.TextValue;
                            break;
                        case SettingEnum.RatingPost1997ForeValue:
                            RatingPost1997ForeValue = setting.TextValue;
                            break;

                        // From here to the end of the switch the cases are booleans, each copied
                        // into the property of the same name.
                        case SettingEnum.CheckArchiveForDuplication:
                            CheckArchiveForDuplication = setting.BooleanValue.Value;
                            break;

                        // Fills GIAIValue directly from the stored flag.
                        case SettingEnum.GIAIValue:
                            GIAIValue = setting.BooleanValue.Value;
                            break;

                        // The ScanningComplexityRatingEnabled code fills UseComplexityRating.
                        case SettingEnum.ScanningComplexityRatingEnabled:
                            UseComplexityRating = setting.BooleanValue.Value;
                            break;

                        // Fills LoginUseAdvancedWashAreaMode from the stored flag.
                        case SettingEnum.LoginUseAdvancedWashAreaMode:
                            LoginUseAdvancedWashAreaMode = setting.BooleanValue.Value;
                            break;

                        // The three Locate flags are independent. Setting one does not change the
                        // others.
                        case SettingEnum.LocateOperatorScan:
                            LocateOperatorScan = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.LocateIncludeProductCode:
                            LocateIncludeProductCode = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.LocateIncludeSerialNumber:
                            LocateIncludeSerialNumber = setting.BooleanValue.Value;
                            break;

                        // Fills StockGridSuppressRefresh from the stored flag.
                        case SettingEnum.StockGridSuppressRefresh:
                            StockGridSuppressRefresh = setting.BooleanValue.Value;
                            break;

                        // Fills AllowExternalMedia from the stored flag.
                        case SettingEnum.AllowExternalMedia:
                            AllowExternalMedia = setting.BooleanValue.Value;
                            break;

                        // The six non-conformance flags are independent booleans. None of them is
                        // tied to another on load or on save.
                        case SettingEnum.NonConformanceTriggerEventInAdmin:
                            NonConformanceTriggerEventInAdmin = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.NonConformanceTriggerEventInSSD:
                            NonConformanceTriggerEventInSSD = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.NonConformanceTriggerEventOffsite:
                            NonConformanceTriggerEventOffsite = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.NonConformanceAllowSignOffOnAdd:
                            NonConformanceAllowSignOffOnAdd = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.NonConformanceRestrictSignOffForPatientImpact:
                            NonConformanceRestrictSignOffForPatientImpact = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.NonConformanceOffsiteViewRestrictReason:
                            NonConformanceOffsiteViewRestrictReason = setting.BooleanValue.Value;
                            break;

                        // Fills IncludeDespatchInTheatreStockGroupCount from the stored flag.
                        case SettingEnum.IncludeDespatchInTheatreStockGroupCount:
                            IncludeDespatchInTheatreStockGroupCount = setting.BooleanValue.Value;
                            break;

                        // The on-site and off-site warning flags load independently.
                        case SettingEnum.WarnOfFailedScanOnSite:
                            WarnOfFailedScanOnSite = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.WarnOfFailedScanOffSite:
                            WarnOfFailedScanOffSite = setting.BooleanValue.Value;
                            break;

                        // Fills ExcludeLockedPacks from the stored flag.
                        case SettingEnum.ExcludeLockedPacks:
                            ExcludeLockedPacks = setting.BooleanValue.Value;
                            break;

                        // The two pack extra process flags are independent booleans.
                        case SettingEnum.PackExtraProcessMultiSelect:
                            PackExtraProcessMultiSelect = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.PackExtraProcessIncludeModule:
                            PackExtraProcessIncludeModule = setting.BooleanValue.Value;
                            break;

                        #endregion
                    }
                }
            }

            /// <summary>
            /// Must run before the save request is built, because DispatchSaveRequest decides
            /// whether to send anything purely from the IsChanged flags set here. It never clears
            /// IsChanged, so a flag set by an earlier save attempt on the same model stays set.
            /// </summary>
            public void UpdateBaseModel()
            {
                // Walks the model's own settings, not the view model's fields, so a field whose
                // setting is absent from the model is never saved.
                foreach (SettingDTO setting in _model.Settings)
                {
                    // This switch must list the same codes and fields as the constructor's switch.
                    // If a code is handled only here, its field still holds the default (null,
                    // false or 0). That default is then compared with the stored value and, when
                    // they differ, written back and flagged; for example, a stored true boolean
                    // would be saved as false.
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.MaximumTemperature:
                            // The long is widened to double for comparison, so a stored fractional
                            // value always counts as changed (see the constructor).
                            CheckNumeric(setting, _packDefaultTemperature);
                            break;


                        // Each text case compares the backing field, not the property. Writing
                        // into the DTO here raises no PropertyChanged on this view model.
                        case SettingEnum.RepairText:
                            CheckString(setting, _toRepairText);
                            break;
                        case SettingEnum.EditRepairText:
                            CheckString(setting, _editRepairText);
                            break;
                        case SettingEnum.FromRepairText:
                            CheckString(setting, _fromRepairText);
                            break;

                        // Saved from _toServiceText under ServiceText, mirroring the RepairText
                        // case.
                        case SettingEnum.ServiceText:
                            CheckString(setting, _toServiceText);
                            break;
                        case SettingEnum.EditServiceText:
                            CheckString(setting, _editServiceText);
                            break;
                        case SettingEnum.FromServiceText:
                            CheckString(setting, _fromServiceText);
                            break;

                        // Saved from _ceNumber, the field behind CEText.
                        case SettingEnum.CENumber:
                            CheckString(setting, _ceNumber);
                            break;

                        case SettingEnum.RegistrationBody:
                            // Throws SystemException if neither CE nor UKCA is selected, which
                            // aborts the save before any request is sent.
                            UpdateRegistrationBody(setting);
                            break;

                        // The long field widens to double without loss for any realistic period;
                        // for example, a field of 30 is compared and written as 30.0.
                        case SettingEnum.PackExpiryPeriod:
                            CheckNumeric(setting, _packExpiryPeriod);
                            break;

                        case SettingEnum.VATRate:
                            // Exact double comparison. A rate re-entered as the same decimal text
                            // parses to the same double, so it is not flagged.
                            CheckNumeric(setting, _VATRate);
                            break;

                        case SettingEnum.ShowArchivedInInventoryGrid:
                            // CheckBool treats a null stored flag as different from false or true,
                            // so it is written and flagged.
                            CheckBool(setting, _showArchivedInInventoryGrid);
                            break;

                        // Saved from _enableUserCode, the field behind UserCodeValue.
                        case SettingEnum.EnableUserCode:
                            CheckBool(setting, _enableUserCode);
                            break;

                        case SettingEnum.EnableUpdateVersion:
                            // Saves from the two option flags, not from UpdateVersionValue.
                            // Changing UpdateVersionValue alone has no effect on what is stored.
                            UpdateVersioningModuleSetting(setting);
                            break;

                        // Saved from _enableReturnInfoMessage, the field behind ReturnInfoValue.
                        case SettingEnum.EnableReturnInfoValue:
                            CheckBool(setting, _enableReturnInfoMessage);
                            break;

                        case SettingEnum.SiteLocationItemActionDefaultActionType:
                            // Never throws. With no option set it falls through to Repair.
                            UpdateItemActionDefaultActionTypeSetting(setting);
                            break;

                        case SettingEnum.PatientIdFormat:
                            // Throws SystemException when no format option is set, which aborts
                            // the whole save.
                            UpdatePatientIdSetting(setting);
                            break;

                        case SettingEnum.LotIncreaseModule:
                            // Throws SystemException when neither lot-module option is set.
                            UpdateLotModuleSetting(setting);
                            break;

#region Color Settings

                        // Each colour code writes back from its own field. A Back field swapped
                        // with a Fore field here, or in the constructor, would save one colour
                        // into the other's setting with no error, so keep the two switches in
                        // step.
                        case SettingEnum.TraySetBackValue:
                            CheckString(setting, _traySetBackValue);
                            break;
                        case SettingEnum.TraySetForeValue:
                            CheckString(setting, _traySetForeValue);
                            break;

                        // PackBackValue saves from _softPackBackValue, the field behind
                        // SoftPackBackValue.
                        case SettingEnum.PackBackValue:
                            CheckString(setting, _softPackBackValue);
                            break;
                        case SettingEnum.PackForeValue:
                            CheckString(setting, _softPackForeValue);
                            break;

                        case SettingEnum.InstrumentPackBackValue:
                            CheckString(setting, _instPackBackValue);
                            break;
                        case SettingEnum.InstrumentPackForeValue:
                            CheckString(setting, _instPackForeValue);
                            break;

                        case SettingEnum.WardPackBackValue:
                            CheckString(setting, _wardPackBackValue);
                            break;
                        case SettingEnum.WardPackForeValue:
                            CheckString(setting, _wardPackForeValue);
                            break;

                        // SingleBackValue saves from _singleBackValue, the field behind
                        // SinglesBackValue.
                        case SettingEnum.SingleBackValue:
                            CheckString(setting, _singleBackValue);
                            break;
                        case SettingEnum.SingleForeValue:
                            CheckString(setting, _singleForeValue);
                            break;

                        // ScopeBackValue saves from _scopeBackValue, the field behind
                        // ScopesBackValue.
                        case SettingEnum.ScopeBackValue:
                            CheckString(setting, _scopeBackValue);
                            break;
                        case SettingEnum.ScopeForeValue:
                            CheckString(setting, _scopeForeValue);
                            break;

                        case SettingEnum.WrapBackValue:
                            CheckString(setting, _wrapBackValue);
                            break;
                        case SettingEnum.WrapForeValue:
                            CheckString(setting, _wrapForeValue);
                            break;

                        case SettingEnum.TrayBackValue:
                            CheckString(setting, _trayBackValue);
                            break;
                        case SettingEnum.TrayForeValue:
                            CheckString(setting, _trayForeValue);
                            break;

                        case SettingEnum.InstrumentBackValue:
                            CheckString(setting, _instrumentBackValue);
                            break;
                        case SettingEnum.InstrumentForeValue:
                            CheckString(setting, _instrumentForeValue);
                            break;

                        // ExtrasBackValue saves from _extraBackValue.
                        case SettingEnum.ExtrasBackValue:
                            CheckString(setting, _extraBackValue);
                            break;
                        case SettingEnum.ExtrasForeValue:
                            CheckString(setting, _extraForeValue);
                            break;

                        // ConsumablesBackValue saves from _consumableBackValue.
                        case SettingEnum.ConsumablesBackValue:
                            CheckString(setting, _consumableBackValue);
                            break;
                        case SettingEnum.ConsumablesForeValue:
                            CheckString(setting, _consumableForeValue);
                            break;

                        case SettingEnum.PolypropyleneBackValue:
                            CheckString(setting, _polypropyleneBackValue);
                            break;
                        case SettingEnum.PolypropyleneForeValue:
                            CheckString(setting, _polypropyleneForeValue);
                            break;

                        // SwabsBackValue saves from _swabBackValue.
                        case SettingEnum.SwabsBackValue:
                            CheckString(setting, _swabBackValue);
                            break;
                        case SettingEnum.SwabsForeValue:
                            CheckString(setting, _swabForeValue);
                            break;

                        case SettingEnum.LinenBackValue:
                            CheckString(setting, _linenBackValue);
                            break;
                        case SettingEnum.LinenForeValue:
                            CheckString(setting, _linenForeValue);
                            break;

                        // Each rating colour saves from its own field, following the same
                        // code-to-field pairing as the constructor.
                        case SettingEnum.RatingSpecialistUseBackValue:
                            CheckString(setting, _ratingSpecialistUseBackValue);
                            break;
                        case SettingEnum.RatingPost1997BackValue:
                            CheckString(setting, _ratingPost1997BackValue);
                            break;

                        case SettingEnum.RatingSpecialistUseForeValue:
                            CheckString(setting, _ratingSpecialistUseForeValue);
                            break;
                        case SettingEnum.RatingPost1997ForeValue:
                            CheckString(setting, _ratingPost1997ForeValue);
                            break;

                        // From here the cases are booleans compared by CheckBool. A stored flag
                        // equal to the field is left untouched and stays unflagged.
                        case SettingEnum.CheckArchiveForDuplication:
                            CheckBool(setting, _checkArchiveForDuplication);
                            break;

                        case SettingEnum.GIAIValue:
                            CheckBool(setting, _GIAIValue);
                            break;

                        // ScanningComplexityRatingEnabled saves from _useComplexityRating.
                        case SettingEnum.ScanningComplexityRatingEnabled:
                            CheckBool(setting, _useComplexityRating);
                            break;

                        case SettingEnum.LoginUseAdvancedWashAreaMode:
                            CheckBool(setting, _loginUseAdvancedWashAreaMode);
                            break;

                        case SettingEnum.LocateOperatorScan:
                            CheckBool(setting, _locateOperatorScan);
                            break;

                        case SettingEnum.LocateIncludeProductCode:
                            CheckBool(setting, _locateIncludeProductCode);
                            break;

                        case SettingEnum.LocateIncludeSerialNumber:
                            CheckBool(setting, _locateIncludeSerialNumber);
                            break;

                        case SettingEnum.StockGridSuppressRefresh:
                            CheckBool(setting, _stockGridSuppressRefresh);
                            break;

                        case SettingEnum.AllowExternalMedia:
                            CheckBool(setting, _allowExternalMedia);
                            break;

                        // Each non-conformance flag saves independently. A change to one flags
                        // only that setting.
                        case SettingEnum.NonConformanceTriggerEventInAdmin:
                            CheckBool(setting, _nonConformanceTriggerEventInAdmin);
                            break;

                        case SettingEnum.NonConformanceTriggerEventInSSD:
                            CheckBool(setting, _nonConformanceTriggerEventInSSD);
                            break;

                        case SettingEnum.NonConformanceTriggerEventOffsite:
                            CheckBool(setting, _nonConformanceTriggerEventOffsite);
                            break;

                        case SettingEnum.NonConformanceAllowSignOffOnAdd:
                            CheckBool(setting, _nonConformanceAllowSignOffOnAdd);
                            break;

                        case SettingEnum.NonConformanceRestrictSignOffForPatientImpact:
                            CheckBool(setting, _nonConformanceRestrictSignOffForPatientImpact);
                            break;

                        case SettingEnum.NonConformanceOffsiteViewRestrictReason:
                            CheckBool(setting, _nonConformanceOffsiteViewRestrictReason);
                            break;

                        case SettingEnum.IncludeDespatchInTheatreStockGroupCount:
                            CheckBool(setting, _includeDespatchInTheatreStockGroupCount);
                            break;

                        case SettingEnum.WarnOfFailedScanOnSite:
                            CheckBool(setting, _warnOfFailedScanOnSite);
                            break;

                        case SettingEnum.WarnOfFailedScanOffSite:
                            CheckBool(setting, _warnOfFailedScanOffSite);
                            break;

                        // Saved from _excludeLockedPacks with the same CheckBool rule.
                        case SettingEnum.ExcludeLockedPacks:
                            CheckBool(setting, _excludeLockedPacks);
                            break;

                        case SettingEnum.PackExtraProcessMultiSelect:
                            CheckBool(setting, _packExtraProcessMultiSelect);
                            break;

                        case SettingEnum.PackExtraProcessIncludeModule:
                            CheckBool(setting, _packExtraProcessIncludeModule);
                            break;

#endregion
                    }
                }
            }

            /// <summary>
            /// Like every property below, it raises PropertyChanged only on a real change, so
            /// reloading identical values does not mark the view dirty through the binding.
            /// </summary>
            public long PackDefaultTemperature
            {
                get { return _packDefaultTemperature; }
                set
                {
                    // There is no range check. Zero, negative or very large temperatures are kept
                    // as given and saved by CheckNumeric.
                    if (_packDefaultTemperature != value)
                    {
                        _packDefaultTemperature = value;
                        RaisePropertyChanged(() => PackDefaultTemperature);
                    }
                }
            }

            public string ToRepairText
            {
                get { return _toRepairText; }
                set
                {
                    // String inequality compares text, not references. Assigning equal text held
                    // in a different string instance raises nothing.
                    if (_toRepairText != value)
                    {
                        _toRepairText = value;
                        RaisePropertyChanged(() => ToRepairText);
                    }
                }
            }

            public string EditRepairText
            {
                get { return _editRepairText; }
                set
                {
                    if (_editRepairText != value)
                    {
                        _editRepairText = value;
                        RaisePropertyChanged(() => EditRepairText);
                    }
                }
            }

            public string FromRepairText
            {
                get { return _fromRepairText; }
                set
                {
                    if (_fromRepairText != value)
                    {
                        _fromRepairText = value;
                        RaisePropertyChanged(() => FromRepairText);
                    }
                }
            }

            public string ToServiceText
            {
                get { return _toServiceText; }
                set
                {
                    if (_toServiceText != value)
                    {
                        _toServiceText = value;
                        RaisePropertyChanged(() => ToServiceText);
                    }
                }
            }

            public string EditServiceText
            {
                get { return _editServiceText; }
                set
                {
                    if (_editServiceText != value)
                    {
                        _editServiceText = value;
                        RaisePropertyChanged(() => EditServiceText);
                    }
                }
            }

            public string FromServiceText
            {
                get { return _fromServiceText; }
                set
                {
                    if (_fromServiceText != value)
                    {
                        _fromServiceText = value;
                        RaisePropertyChanged(() => FromServiceText);
                    }
                }
            }   
            
            /// <summary>
            /// Backed by _ceNumber and saved under SettingEnum.CENumber, although the property is
            /// named CEText.
            /// </summary>
            public string CEText
            {
                get { return _ceNumber; }
                set
                {
                    // Same equality rule as the other text properties. Replacing null with an
                    // empty string does count as a change.
                    if (_ceNumber != value)
                    {
                        _ceNumber = value;
                        RaisePropertyChanged(() => CEText);
                    }
                }
            }

            /// <summary>
            /// Paired with RegistrationBodyUKCA as an exclusive choice. Nothing here clears the
            /// other flag when one is set; exclusivity depends on the view, for example radio
            /// buttons. If both are true, the save picks CE.
            /// </summary>
            public bool RegistrationBodyCE
            {
                get { return _registrationBodyCE; }
                set
                {
                    // Setting this to true does not clear RegistrationBodyUKCA. With both true,
                    // UpdateRegistrationBody stores "CE".
                    if (_registrationBodyCE != value)
                    {
                        _registrationBodyCE = value;
                        RaisePropertyChanged(() => RegistrationBodyCE);
                    }
                }
            }

            public bool RegistrationBodyUKCA
            {
                get { return _registrationBodyUKCA; }
                set
                {
                    // Setting this to false while RegistrationBodyCE is also false leaves no body
                    // selected, and the next save then throws.
                    if (_registrationBodyUKCA != value)
                    {
                        _registrationBodyUKCA = value;
                        RaisePropertyChanged(() => RegistrationBodyUKCA);
                    }
                }
            }

            public long PackExpiryPeriod
            {
                get { return _packExpiryPeriod; }
                set
                {
                    // There is no range check. Any long is accepted and saved as its double value.
                    if (_packExpiryPeriod != value)
                    {
                        _packExpiryPeriod = value;
                        RaisePropertyChanged(() => PackExpiryPeriod);
                    }
                }
            }

            public double VATRate
            {
                get { return _VATRate; }
                set
                {
                    // Exact double inequality. Assigning NaN always compares unequal, so it raises
                    // PropertyChanged every time, and CheckNumeric would flag it on every save.
                    if (_VATRate != value)
                    {
                        _VATRate = value;
                        RaisePropertyChanged(() => VATRate);
                    }
                }
            }

            public bool UseComplexityRating
            {
                get { return _useComplexityRating; }
                set
                {
                    // Saved under SettingEnum.ScanningComplexityRatingEnabled through
                    // _useComplexityRating.
                    if (_useComplexityRating != value)
                    {
                        _useComplexityRating = value;
                        RaisePropertyChanged(() => UseComplexityRating);
                    }
                }
            }

            public bool ShowArchivedInInventoryGrid
            {
                get { return _showArchivedInInventoryGrid; }
                set
                {
                    // A plain boolean, loaded and saved under
                    // SettingEnum.ShowArchivedInInventoryGrid.
                    if (_showArchivedInInventoryGrid != value)
                    {
                        _showArchivedInInventoryGrid = value;
                        RaisePropertyChanged(() => ShowArchivedInInventoryGrid);
                    }
                }
            }

            /// <summary>
            /// One of four mutually exclusive patient ID formats. The setters do not clear the
            /// others. UpdatePatientIdSetting takes the first true flag in the order BasicNumeric,
            /// BasicAlphanumeric, NHSNumeric, NHSAlphanumeric.
            /// </summary>
            public bool PatientIdBasicNumeric
            {
                get 
                {
                    return _patientIdBasicNumeric;
                }
                set
                {
                    if (_patientIdBasicNumeric != value)
                    {
                        _patientIdBasicNumeric = value;
                        RaisePropertyChanged(() => PatientIdBasicNumeric);
                    }
                }
            }

            /// <summary>
            /// Setting this to true does not clear PatientIdBasicNumeric. If both are true, the
            /// save stores BasicNumeric because it is checked first.
            /// </summary>
            public bool PatientIdBasicAlphanumeric
            {
                get
                {
                    return _patientIdBasicAlphanumeric;
                }
                set
                {
                    if (_patientIdBasicAlphanumeric != value)
                    {
                        _patientIdBasicAlphanumeric = value;
                        RaisePropertyChanged(() => PatientIdBasicAlphanumeric);
                    }
                }
            }

            /// <summary>
            /// Third in the save order, so it is stored only when both Basic flags are false.
            /// </summary>
            public bool PatientIdNHSNumeric
            {
                get
                {
                    return _patientIdNHSNumeric;
                }
                set
                {
                    if (_patientIdNHSNumeric != value)
                    {
                        _patientIdNHSNumeric = value;
                        RaisePropertyChanged(() => PatientIdNHSNumeric);
                    }
                }
            }

            /// <summary>
            /// Last in the save order, so it is stored only when the other three formats are false.
            /// </summary>
            public bool PatientIdNHSAlphanumeric
            {
                get
                {
                    return _patientIdNHSAlphanumeric;
                }
                set
                {
                    if (_patientIdNHSAlphanumeric != value)
                    {
                        _patientIdNHSAlphanumeric = value;
                        RaisePropertyChanged(() => PatientIdNHSAlphanumeric);
                    }
                }
            }

            /// <summary>
            /// Any string, including null or empty, is accepted and later saved unchanged by
            /// CheckString under SettingEnum.TraySetBackValue.
            /// </summary>
            public string TraySetBackValue
            {
                get { return _traySetBackValue; }
                set
                {
                    if (_traySetBackValue != value)
                    {
                        _traySetBackValue = value;
                        RaisePropertyChanged(() => TraySetBackValue);
                    }
                }
            }

            public string TraySetForeValue
            {
                get { return _traySetForeValue; }
                set
                {
                    if (_traySetForeValue != value)
                    {
                        _traySetForeValue = value;
                        RaisePropertyChanged(() => TraySetForeValue);
                    }
                }
            }

            /// <summary>
            /// Reads and writes _softPackBackValue, which UpdateBaseModel saves under
            /// SettingEnum.PackBackValue.
            /// </summary>
            public string SoftPackBackValue
            {
                get { return _softPackBackValue; }
                set
                {
                    if (_softPackBackValue != value)
                    {
                        _softPackBackValue = value;
                        RaisePropertyChanged(() => SoftPackBackValue);
                    }
                }
            }

            /// <summary>
            /// Reads and writes _softPackForeValue, saved under SettingEnum.PackForeValue.
            /// </summary>
            public string SoftPackForeValue
            {
                get { return _softPackForeValue; }
                set
                {
                    if (_softPackForeValue != value)
                    {
                        _softPackForeValue = value;
                        RaisePropertyChanged(() => SoftPackForeValue);
                    }
                }
            }

            /// <summary>
            /// Reads and writes _instPackBackValue, saved under
            /// SettingEnum.InstrumentPackBackValue.
            /// </summary>
            public string InstPackBackValue
            {
                get { return _instPackBackValue; }
                set
                {
                    if (_instPackBackValue != value)
                    {
                        _instPackBackValue = value;
                        RaisePropertyChanged(() => InstPackBackValue);
                    }
                }
            }

            public string InstPackForeValue
            {
                get { return _instPackForeValue; }
                set
                {
                    if (_instPackForeValue != value)
                    {
                        _instPackForeValue = value;
                        RaisePropertyChanged(() => InstPackForeValue);
                    }
                }
            }

            public string WardPackBackValue
            {
                get { return _wardPackBackValue; }
                set
                {
                    if (_wardPackBackValue != value)
                    {
                        _wardPackBackValue = value;
                        RaisePropertyChanged(() => WardPackBackValue);
                    }
                }
            }

            public string WardPackForeValue
            {
                get { return _wardPackForeValue; }
                set
                {
                    if (_wardPackForeValue != value)
                    {
                        _wardPackForeValue = value;
                        RaisePropertyChanged(() => WardPackForeValue);
                    }
                }
            }

            /// <summary>
            /// Reads and writes _singleBackValue, saved under SettingEnum.SingleBackValue.
            /// </summary>
            public string SinglesBackValue
            {
                get { return _singleBackValue; }
                set
                {
                    if (_singleBackValue != value)
                    {
                        _singleBackValue = value;
                        RaisePropertyChanged(() => SinglesBackValue);
                    }
                }
            }

            /// <summary>
            /// Reads and writes _singleForeValue, saved under SettingEnum.SingleForeValue.
            /// </summary>
            public string SinglesForeValue
            {
                get { return _singleForeValue; }
                set
                {
                    if (_singleForeValue != value)
                    {
                        _singleForeValue = value;
                        RaisePropertyChanged(() => SinglesForeValue);
                    }
                }
            }

            /// <summary>
            /// Reads and writes _scopeBackValue, saved under SettingEnum.ScopeBackValue.
            /// </summary>
            public string ScopesBackValue
            {
                get { return _scopeBackValue; }
                set
                {
                    if (_scopeBackValue != value)
                    {
                        _scopeBackValue = value;
                        RaisePropertyChanged(() => ScopesBackValue);
                    }
                }
            }

            public string ScopesForeValue
            {
                get { return _scopeForeValue; }
                set
                {
                    if (_scopeForeValue != value)
                    {
                        _scopeForeValue = value;
                        RaisePropertyChanged(() => ScopesForeValue);
                    }
                }
            }

            /// <summary>
            /// Reads and writes _wrapBackValue, saved under SettingEnum.WrapBackValue.
            /// </summary>
            public string WrapsBackValue
            {
                get { return _wrapBackValue; }
                set
                {
                    if (_wrapBackValue != value)
                    {
                        _wrapBackValue = value;
                        RaisePropertyChanged(() => WrapsBackValue);
                    }
                }
            }

            public string WrapsForeValue
            {
                get { return _wrapForeValue; }
                set
                {
                    if (_wrapForeValue != value)
                    {
                        _wrapForeValue = value;
                        RaisePropertyChanged(() => WrapsForeValue);
                    }
                }
            }

            /// <summary>
            /// Tray colours, separate from the TraySet colours, saved under
            /// SettingEnum.TrayBackValue.
            /// </summary>
            public string TrayBackValue
            {
                get { return _trayBackValue; }
                set
                {
                    if (_trayBackValue != value)
                    {
                        _trayBackValue = value;
                        RaisePropertyChanged(() => TrayBackValue);
                    }
                }
            }

            public string TrayForeValue
            {
                get { return _trayForeValue; }
                set
                {
                    if (_trayForeValue != value)
                    {
                        _trayForeValue = value;
                        RaisePropertyChanged(() => TrayForeValue);
                    }
                }
            }

            public string InstrumentBackValue
            {
                get { return _instrumentBackValue; }
                set
                {
                    if (_instrumentBackValue != value)
                    {
                        _instrumentBackValue = value;
                        RaisePropertyChanged(() => InstrumentBackValue);
                    }
                }
            }

            public string InstrumentForeValue
            {
                get { return _instrumentForeValue; }
                set
                {
                    if (_instrumentForeValue != value)
                    {
                        _instrumentForeValue = value;
                        RaisePropertyChanged(() => InstrumentForeValue);
                    }
                }
            }

            /// <summary>
            /// Reads and writes _polypropyleneBackValue, saved under
            /// SettingEnum.PolypropyleneBackValue.
            /// </summary>
            public string PolypropyleneBackValue
            {
                get { return _polypropyleneBackValue; }
                set
                {
                    if (_polypropyleneBackValue != value)
                    {
                        _polypropyleneBackValue = value;
                        RaisePropertyChanged(() => PolypropyleneBackValue);
                    }
                }
            }

            public string PolypropyleneForeValue
            {
                get { return _polypropyleneForeValue; }
                set
                {
                    if (_polypropyleneForeValue != value)
                    {
                        _polypropyleneForeValue = value;
                        RaisePropertyChanged(() => PolypropyleneForeValue);
                    }
                }
            }

            /// <summary>
            /// Reads and writes _swabBackValue, saved under SettingEnum.SwabsBackValue.
            /// </summary>
            public string SwabsBackValue
            {
                get { return _swabBackValue; }
                set
                {
                    if (_swabBackValue != value)
                    {
                        _swabBackValue = value;
                        RaisePropertyChanged(() => SwabsBackValue);
                    }
                }
            }

            public string SwabsForeValue
            {
                get { return _swabForeValue; }
                set
                {
                    if (_swabForeValue != value)
                    {
                        _swabForeValue = value;
                        RaisePropertyChanged(() => SwabsForeValue);
                    }
                }
            }

            public string LinenBackValue
            {
                get { return _linenBackValue; }
                set
                {
                    if (_linenBackValue != value)
                    {
                        _linenBackValue = value;
                        RaisePropertyChanged(() => LinenBackValue);
                    }
                }
            }

            public string LinenForeValue
            {
                get { return _linenForeValue; }
                set
                {
                    if (_linenForeValue != value)
                    {
                        _linenForeValue = value;
                        RaisePropertyChanged(() => LinenForeValue);
                    }
                }
            }

            /// <summary>
            /// Reads and writes _extraBackValue, saved under SettingEnum.ExtrasBackValue.
            /// </summary>
            public string ExtrasBackValue
            {
                get { return _extraBackValue; }
                set
                {
                    if (_extraBackValue != value)
                    {
                        _extraBackValue = value;
                        RaisePropertyChanged(() => ExtrasBackValue);
                    }
                }
            }

            public string ExtrasForeValue
            {
                get { return _extraForeValue; }
                set
                {
                    if (_extraForeValue != value)
                    {
                        _extraForeValue = value;
                        RaisePropertyChanged(() => ExtrasForeValue);
                    }
                }
            }

            /// <summary>
            /// Reads and writes _consumableBackValue, saved under SettingEnum.ConsumablesBackValue.
            /// </summary>
            public string ConsumablesBackValue
            {
                get { return _consumableBackValue; }
                set
                {
                    if (_consumableBackValue != value)
                    {
                        _consumableBackValue = value;
                        RaisePropertyChanged(() => ConsumablesBackValue);
                    }
                }
            }

            public string ConsumablesForeValue
            {
                get { return _consumableForeValue; }
                set
                {
                    if (_consumableForeValue != value)
                    {
                        _consumableForeValue = value;
                        RaisePropertyChanged(() => ConsumablesForeValue);
                    }
                }
            }

            /// <summary>
            /// Reads and writes _ratingPost1997BackValue, saved under
            /// SettingEnum.RatingPost1997BackValue.
            /// </summary>
            public string RatingPost1997BackValue
            {
                get { return _ratingPost1997BackValue; }
                set
                {
                    if (_ratingPost1997BackValue != value)
                    {
                        _ratingPost1997BackValue = value;
                        RaisePropertyChanged(() => RatingPost1997BackValue);
                    }
                }
            }

            public string RatingSpecialistUseBackValue
            {
                get { return _ratingSpecialistUseBackValue; }
                set
                {
                    if (_ratingSpecialistUseBackValue != value)
                    {
                        _ratingSpecialistUseBackValue = value;
                        RaisePropertyChanged(() => RatingSpecialistUseBackValue);
                    }
                }
            }

            public string RatingPost1997ForeValue
            {
                get { return _ratingPost1997ForeValue; }
                set
                {
                    if (_ratingPost1997ForeValue != value)
                    {
                        _ratingPost1997ForeValue = value;
                        RaisePropertyChanged(() => RatingPost1997ForeValue);
                    }
                }
            }

            public string RatingSpecialistUseForeValue
            {
                get { return _ratingSpecialistUseForeValue; }
                set
                {
                    if (_ratingSpecialistUseForeValue != value)
                    {
                        _ratingSpecialistUseForeValue = value;
                        RaisePropertyChanged(() => RatingSpecialistUseForeValue);
                    }
                }
            }

            /// <summary>
            /// A plain boolean saved under SettingEnum.GIAIValue.
            /// </summary>
            public bool GIAIValue
            {
                get { return _GIAIValue; }
                set
                {
                    if (_GIAIValue != value)
                    {
                        _GIAIValue = value;
                        RaisePropertyChanged(() => GIAIValue);
                    }
                }
            }

            /// <summary>
            /// Backed by _enableUserCode and saved under SettingEnum.EnableUserCode.
            /// </summary>
            public bool UserCodeValue
            {
                get { return _enableUserCode; }
                set
                {
                    if (_enableUserCode != value)
                    {
                        _enableUserCode = value;
                        RaisePropertyChanged(() => UserCodeValue);
                    }
                }
            }

            /// <summary>
            /// Selected when the stored EnableUpdateVersion flag is false. Saving with this option
            /// writes false.
            /// </summary>
            public bool IsVersioningContentsChange
            {
                get { return _isVersioningContentsChange; }
                set
                {
                    if (_isVersioningContentsChange != value)
                    {
                        _isVersioningContentsChange = value;
                        RaisePropertyChanged(() => IsVersioningContentsChange);
                    }
                }
            }

            /// <summary>
            /// Selected when the stored EnableUpdateVersion flag is true. This option is checked
            /// first on save, so it wins if both are set.
            /// </summary>
            public bool IsVersioningAnyProperty
            {
                get { return _isVersioningAnyProperty; }
                set
                {
                    if (_isVersioningAnyProperty != value)
                    {
                        _isVersioningAnyProperty = value;
                        RaisePropertyChanged(() => IsVersioningAnyProperty);
                    }
                }
            }

            /// <summary>
            /// Mirrors the stored EnableUpdateVersion flag on load only.
            /// UpdateVersioningModuleSetting does not read it.
            /// </summary>
            public bool UpdateVersionValue
            {
                get { return _enableUpdateVersion; }
                set
                {
                    if (_enableUpdateVersion != value)
                    {
                        _enableUpdateVersion = value;
                        RaisePropertyChanged(() => UpdateVersionValue);
                    }
                }
            }

            /// <summary>
            /// A plain boolean saved under SettingEnum.LoginUseAdvancedWashAreaMode.
            /// </summary>
            public bool LoginUseAdvancedWashAreaMode
            {
                get { return _loginUseAdvancedWashAreaMode; }
                set
                {
                    if (_loginUseAdvancedWashAreaMode != value)
                    {
                        _loginUseAdvancedWashAreaMode = value;
                        RaisePropertyChanged(() => LoginUseAdvancedWashAreaMode);
                    }
                }
            }

            /// <summary>
            /// Backed by _enableReturnInfoMessage and saved under
            /// SettingEnum.EnableReturnInfoValue.
            /// </summary>
            public bool ReturnInfoValue
            {
                get { return _enableReturnInfoMessage; }
                set
                {
                    if (_enableReturnInfoMessage != value)
                    {
                        _enableReturnInfoMessage = value;
                        RaisePropertyChanged(() => ReturnInfoValue);
                    }
                }
            }

            /// <summary>
            /// Exclusive with IsLotIncreaseInWashArea. If both are true on save, in-and-production
            /// wins because it is checked first.
            /// </summary>
            public bool IsLotIncreaseInIAP
            {
                get { return _isLotIncreaseInIAP; }
                set
                {
                    if (_isLotIncreaseInIAP != value)
                    {
                        _isLotIncreaseInIAP = value;
                        RaisePropertyChanged(() => IsLotIncreaseInIAP);
                    }
                }
            }

            /// <summary>
            /// Stored as the ModuleEnum.WashAreaModule name. It is considered on save only when
            /// IsLotIncreaseInIAP is false, and setting it does not clear that flag.
            /// </summary>
            public bool IsLotIncreaseInWashArea
            {
                get { return _isLotIncreaseInWashArea; }
                set
                {
                    if (_isLotIncreaseInWashArea != value)
                    {
                        _isLotIncreaseInWashArea = value;
                        RaisePropertyChanged(() => IsLotIncreaseInWashArea);
                    }
                }
            }

            /// <summary>
            /// A plain boolean saved under SettingEnum.CheckArchiveForDuplication.
            /// </summary>
            public bool CheckArchiveForDuplication
            {
                get { return _checkArchiveForDuplication; }
                set
                {
                    if (_checkArchiveForDuplication != value)
                    {
                        _checkArchiveForDuplication = value;
                        RaisePropertyChanged(() => CheckArchiveForDuplication);
                    }
                }
            }

            public bool AllowExternalMedia
            {
                get { return _allowExternalMedia; }
                set
                {
                    if (_allowExternalMedia != value)
                    {
                        _allowExternalMedia = value;
                        RaisePropertyChanged(() => AllowExternalMedia);
                    }
                }
            }

            /// <summary>
            /// The three Locate properties are independent flags, each saved under its own code.
            /// </summary>
            public bool LocateOperatorScan
            {
                get { return _locateOperatorScan; }
                set
                {
                    if (_locateOperatorScan != value)
                    {
                        _locateOperatorScan = value;
                        RaisePropertyChanged(() => LocateOperatorScan);
                    }
                }
            }

            public bool LocateIncludeProductCode
            {
                get { return _locateIncludeProductCode; }
                set
                {
                    if (_locateIncludeProductCode != value)
                    {
                        _locateIncludeProductCode = value;
                        RaisePropertyChanged(() => LocateIncludeProductCode);
                    }
                }
            }

            public bool LocateIncludeSerialNumber
            {
                get { return _locateIncludeSerialNumber; }
                set
                {
                    if (_locateIncludeSerialNumber != value)
                    {
                        _locateIncludeSerialNumber = value;
                        RaisePropertyChanged(() => LocateIncludeSerialNumber);
                    }
                }
            }

            public bool StockGridSuppressRefresh
            {
                get { return _stockGridSuppressRefresh; }
                set
                {
                    if (_stockGridSuppressRefresh != value)
                    {
                        _stockGridSuppressRefresh = value;
                        RaisePropertyChanged(() => StockGridSuppressRefresh);
                    }
                }
            }

            /// <summary>
            /// The non-conformance properties are independent flags. Setting one never changes
            /// another.
            /// </summary>
            public bool NonConformanceTriggerEventInAdmin
            {
                get { return _nonConformanceTriggerEventInAdmin; }
                set
                {
                    if (_nonConformanceTriggerEventInAdmin != value)
                    {
                        _nonConformanceTriggerEventInAdmin = value;
                        RaisePropertyChanged(() => NonConformanceTriggerEventInAdmin);
                    }
                }
            }

            public bool NonConformanceTriggerEventInSSD
            {
                get { return _nonConformanceTriggerEventInSSD; }
                set
                {
                    if (_nonConformanceTriggerEventInSSD != value)
                    {
                        _nonConformanceTriggerEventInSSD = value;
                        RaisePropertyChanged(() => NonConformanceTriggerEventInSSD);
                    }
                }
            }

            public bool NonConformanceTriggerEventOffsite
            {
                get { return _nonConformanceTriggerEventOffsite; }
                set
                {
                    if (_nonConformanceTriggerEventOffsite != value)
                    {
                        _nonConformanceTriggerEventOffsite = value;
                        RaisePropertyChanged(() => NonConformanceTriggerEventOffsite);
                    }
                }
            }

            public bool NonConformanceAllowSignOffOnAdd
            {
                get { return _nonConformanceAllowSignOffOnAdd; }
                set
                {
                    if (_nonConformanceAllowSignOffOnAdd != value)
                    {
                        _nonConformanceAllowSignOffOnAdd = value;
                        RaisePropertyChanged(() => NonConformanceAllowSignOffOnAdd);
                    }
                }
            }

            public bool NonConformanceRestrictSignOffForPatientImpact
            {
                get { return _nonConformanceRestrictSignOffForPatientImpact; }
                set
                {
                    if (_nonConformanceRestrictSignOffForPatientImpact != value)
                    {
                        _nonConformanceRestrictSignOffForPatientImpact = value;
                        RaisePropertyChanged(() => NonConformanceRestrictSignOffForPatientImpact);
                    }
                }
            }

            public bool NonConformanceOffsiteViewRestrictReason
            {
                get { return _nonConformanceOffsiteViewRestrictReason; }
                set
                {
                    if (_nonConformanceOffsiteViewRestrictReason != value)
                    {
                        _nonConformanceOffsiteViewRestrictReason = value;
                        RaisePropertyChanged(() => NonConformanceOffsiteViewRestrictReason);
                    }
                }
            }

            /// <summary>
            /// A plain boolean saved under SettingEnum.IncludeDespatchInTheatreStockGroupCount.
            /// </summary>
            public bool IncludeDespatchInTheatreStockGroupCount
            {
                get { return _includeDespatchInTheatreStockGroupCount; }
                set
                {
                    if (_includeDespatchInTheatreStockGroupCount != value)
                    {
                        _includeDespatchInTheatreStockGroupCount = value;
                        RaisePropertyChanged(() => IncludeDespatchInTheatreStockGroupCount);
                    }
                }
            }

            /// <summary>
            /// Saved under SettingEnum.WarnOfFailedScanOnSite, independent of the off-site warning.
            /// </summary>
            public bool WarnOfFailedScanOnSite
            {
                get { return _warnOfFailedScanOnSite; }
                set
                {
                    if (_warnOfFailedScanOnSite != value)
                    {
                        _warnOfFailedScanOnSite = value;
                        RaisePropertyChanged(() => WarnOfFailedScanOnSite);
                    }
                }
            }

            public bool WarnOfFailedScanOffSite
            {
                get { return _warnOfFailedScanOffSite; }
                set
                {
                    if (_warnOfFailedScanOffSite != value)
                    {
                        _warnOfFailedScanOffSite = value;
                        RaisePropertyChanged(() => WarnOfFailedScanOffSite);
                    }
                }
            }

            /// <summary>
            /// A plain boolean saved under SettingEnum.ExcludeLockedPacks.
            /// </summary>
            public bool ExcludeLockedPacks
            {
                get { return _excludeLockedPacks; }
                set
                {
                    if (_excludeLockedPacks != value)
                    {
                        _excludeLockedPacks = value;
                        RaisePropertyChanged(() => ExcludeLockedPacks);
                    }
                }
            }

            /// <summary>
            /// A plain boolean saved under SettingEnum.PackExtraProcessMultiSelect, independent of
            /// PackExtraProcessIncludeModule.
            /// </summary>
            public bool PackExtraProcessMultiSelect
            {
                get { return _packExtraProcessMultiSelect; }
                set
                {
                    if (_packExtraProcessMultiSelect != value)
                    {
                        _packExtraProcessMultiSelect = value;
                        RaisePropertyChanged(() => PackExtraProcessMultiSelect);
                    }
                }
            }

            public bool PackExtraProcessIncludeModule
            {
                get { return _packExtraProcessIncludeModule; }
                set
                {
                    if (_packExtraProcessIncludeModule != value)
                    {
                        _packExtraProcessIncludeModule = value;
                        RaisePropertyChanged(() => PackExtraProcessIncludeModule);
                    }
                }
            }

            /// <summary>
            /// One of four exclusive default action types. If none is true, the save stores Repair
            /// rather than failing.
            /// </summary>
            public bool ItemActionTypeRepair
            {
                get { return _itemActionTypeRepair; }
                set
                {
                    if (_itemActionTypeRepair != value)
                    {
                        _itemActionTypeRepair = value;
                        RaisePropertyChanged(() => ItemActionTypeRepair);
                    }
                }
            }

            /// <summary>
            /// Second in the save order, after NotSet. If it is true alongside Missing or Repair,
            /// Service is stored.
            /// </summary>
            public bool ItemActionTypeService
            {
                get { return _itemActionTypeService; }
                set
                {
                    if (_itemActionTypeService != value)
                    {
                        _itemActionTypeService = value;
                        RaisePropertyChanged(() => ItemActionTypeService);
                    }
                }
            }

            /// <summary>
            /// Third in the save order, after NotSet and Service.
            /// </summary>
            public bool ItemActionTypeMissing
            {
                get { return _itemActionTypeMissing; }
                set
                {
                    if (_itemActionTypeMissing != value)
                    {
                        _itemActionTypeMissing = value;
                        RaisePropertyChanged(() => ItemActionTypeMissing);
                    }
                }
            }

            /// <summary>
            /// Checked first on save. If it is true alongside any other type, NotSet is stored.
            /// </summary>
            public bool ItemActionTypeNotSet
            {
                get { return _itemActionTypeNotSet; }
                set
                {
                    if (_itemActionTypeNotSet != value)
                    {
                        _itemActionTypeNotSet = value;
                        RaisePropertyChanged(() => ItemActionTypeNotSet);
                    }
                }
            }

            /// <summary>
            /// Assigns the backing fields directly so the four flags are consistent before any
            /// notification, then raises all four at once. Raising through the setters one by one
            /// would let bindings see two formats true, or none, in between.
            /// </summary>
            private void SetPatientIdSetting(string patientId)
            {
                // Enum.Parse also accepts numeric text. A number that is not a defined member,
                // e.g. "99", parses without error and reaches the default case.
                PatientIdFormatEnum patientIdVal = (PatientIdFormatEnum)Enum.Parse(typeof(PatientIdFormatEnum), patientId);

                // Enum.Parse here is case-sensitive because no ignoreCase argument is passed. For
                // example, "basicnumeric" throws ArgumentException, while "BasicNumeric" reaches
                // the first case.
                switch (patientIdVal)
                {
                    // Each named case writes all four fields, so no flag from an earlier value
                    // survives. For example, BasicNumeric leaves only _patientIdBasicNumeric true.
                    case PatientIdFormatEnum.BasicNumeric:
                        _patientIdBasicNumeric = true;
                        _patientIdBasicAlphanumeric = false;
                        _patientIdNHSNumeric = false;
                        _patientIdNHSAlphanumeric = false;
                        break;
                    case PatientIdFormatEnum.BasicAlphanumeric:
                        _patientIdBasicNumeric = false;
                        _patientIdBasicAlphanumeric = true;
                        _patientIdNHSNumeric = false;
                        _patientIdNHSAlphanumeric = false;
                        break;
                    case PatientIdFormatEnum.NHSNumeric:
                        _patientIdBasicNumeric = false;
                        _patientIdBasicAlphanumeric = false;
                        _patientIdNHSNumeric = true;
                        _patientIdNHSAlphanumeric = false;
                        break;
                    case PatientIdFormatEnum.NHSAlphanumeric:
                        _patientIdBasicNumeric = false;
                        _patientIdBasicAlphanumeric = false;
                        _patientIdNHSNumeric = false;
                        _patientIdNHSAlphanumeric = true;
                        break;
                    // Leaves all four flags false, the values they already hold during
                    // construction. Saving without picking a format then throws "Patient Id not
                    // set".
                    default:
                        break;
                }


                // Raised after the switch in every branch, including the default, so bindings
                // re-read all four flags even when none changed.
                RaisePropertyChanged(() => PatientIdBasicNumeric);
                RaisePropertyChanged(() => PatientIdBasicAlphanumeric);
                RaisePropertyChanged(() => PatientIdNHSNumeric);
                RaisePropertyChanged(() => PatientIdNHSAlphanumeric);
            }

            /// <summary>
            /// Writes the enum name as text, e.g. "NhsNumeric". The IsChanged flag is set only when
            /// the stored text differs, so a stored numeric form such as "2" is rewritten as the
            /// name even when it means the same member.
            /// </summary>
            private void UpdatePatientIdSetting(SettingDTO setting)
            {
                // For example, with _patientIdBasicAlphanumeric true and stored text
                // "BasicAlphanumeric", the first branch is skipped, the second finds equal text
                // and nothing is flagged.
                if (_patientIdBasicNumeric)
                {
                    if (setting.TextValue != PatientIdFormatEnum.BasicNumeric.ToString())
                    {
                        setting.TextValue = PatientIdFormatEnum.BasicNumeric.ToString();
                        setting.IsChanged = true;
                    }
                }
                else if (_patientIdBasicAlphanumeric)
                {
                    if (setting.TextValue != PatientIdFormatEnum.BasicAlphanumeric.ToString())
                    {
                        setting.TextValue = PatientIdFormatEnum.BasicAlphanumeric.ToString();
                        setting.IsChanged = true;
                    }
                }
                else if (_patientIdNHSNumeric)
                {
                    if (setting.TextValue != PatientIdFormatEnum.NHSNumeric.ToString())
                    {
                        setting.TextValue = PatientIdFormatEnum.NHSNumeric.ToString();
                        setting.IsChanged = true;
                    }
                }
                else if (_patientIdNHSAlphanumeric)
                {
                    if (setting.TextValue != PatientIdFormatEnum.NHSAlphanumeric.ToString())
                    {
                        setting.TextValue = PatientIdFormatEnum.NHSAlphanumeric.ToString();
                        setting.IsChanged = true;
                    }
                }
                else
                {
                    // Thrown from inside UpdateBaseModel's loop. Settings earlier in the list may
                    // already have been rewritten and flagged in the DTO, and they keep those
                    // values and flags when the exception propagates.
                    throw new SystemException("Patient Id not set");
                }
            }

            /// <summary>
            /// Uses the property setters, so each flag raises its own notification. The default
            /// branch means any stored module other than WashAreaModule loads as in-and-production.
            /// </summary>
            private void SetLotModuleSetting(string lotModule)
            {
                // Enum.Parse throws ArgumentNullException on null text and ArgumentException on an
                // unknown name, either of which stops the constructor.
                ModuleEnum lotModuleVal = (ModuleEnum)Enum.Parse(typeof(ModuleEnum), lotModule);

                switch (lotModuleVal)
                {
                    // Only WashAreaModule selects the wash area flag. Each branch sets both flags,
                    // so exactly one is true afterwards.
                    case ModuleEnum.WashAreaModule:
                        IsLotIncreaseInIAP = false;
                        IsLotIncreaseInWashArea = true;
                        break;
                    case ModuleEnum.InAndProductionModule:
                    default:
                        IsLotIncreaseInIAP = true;
                        IsLotIncreaseInWashArea = false;
                        break;
                }
            }

            /// <summary>
            /// Saves whichever flag is true, in-and-production first. With both false it throws and
            /// the save stops.
            /// </summary>
            private void UpdateLotModuleSetting(SettingDTO setting)
            {
                // For example, stored text "WashAreaModule" with IsLotIncreaseInIAP true is
                // replaced with "InAndProductionModule" and flagged.
                if (_isLotIncreaseInIAP)
                {
                    if (setting.TextValue != ModuleEnum.InAndProductionModule.ToString())
                    {
                        setting.TextValue = ModuleEnum.InAndProductionModule.ToString();
                        setting.IsChanged = true;
                    }
                }
                else if (_isLotIncreaseInWashArea)
                {
                    if (setting.TextValue != ModuleEnum.WashAreaModule.ToString())
                    {
                        setting.TextValue = ModuleEnum.WashAreaModule.ToString();
                        setting.IsChanged = true;
                    }
                }
                else
                {
                    // Reached only when both lot flags are false, which after a load requires the
                    // view to have cleared the selected one.
                    throw new SystemException("Increase Lot Number Module not set");
                }
            }

            /// <summary>
            /// Repair shares the default branch, so a parsed value that is not NotSet, Service or
            /// Missing, including an undefined number, loads as Repair.
            /// </summary>
            private void SetItemActionDefaultActionTypeSetting(string defaultActionType)
            {
                // Parsing is case-sensitive. "service" throws ArgumentException, while "Service"
                // selects the Service flag.
                RepairServiceTypeEnum actionTypeVal = (RepairServiceTypeEnum)Enum.Parse(typeof(RepairServiceTypeEnum), defaultActionType);

                switch (actionTypeVal)
                {
                    // Each case writes all four fields before any notification, leaving exactly
                    // one flag true.
                    case RepairServiceTypeEnum.NotSet:
                        _itemActionTypeRepair = false;
                        _itemActionTypeService = false;
                        _itemActionTypeMissing = false;
                        _itemActionTypeNotSet = true;
                        break;
                    case RepairServiceTypeEnum.Service:
                        _itemActionTypeRepair = false;
                        _itemActionTypeService = true;
                        _itemActionTypeMissing = false;
                        _itemActionTypeNotSet = false;
                        break;
                    case RepairServiceTypeEnum.Missing:
                        _itemActionTypeRepair = false;
                        _itemActionTypeService = false;
                        _itemActionTypeMissing = true;
                        _itemActionTypeNotSet = false;
                        break;
                    case RepairServiceTypeEnum.Repair:
                    default:
                        _itemActionTypeRepair = true;
                        _itemActionTypeService = false;
                        _itemActionTypeMissing = false;
                        _itemActionTypeNotSet = false;
                        break;
                }

                // Raised after all four fields are assigned, for the same reason as in
                // SetPatientIdSetting.
                RaisePropertyChanged(() => ItemActionTypeNotSet);
                RaisePropertyChanged(() => ItemActionTypeService);
                RaisePropertyChanged(() => ItemActionTypeMissing);
                RaisePropertyChanged(() => ItemActionTypeRepair);
            }

            /// <summary>
            /// The check order is NotSet, Service, Missing, then Repair as a fallback. The fallback
            /// means this write-back never throws, unlike the other exclusive settings.
            /// </summary>
            private void UpdateItemActionDefaultActionTypeSetting(SettingDTO setting)
            {
                // For example, with _itemActionTypeService true and stored text "Repair", the
                // NotSet branch is skipped and the Service branch writes "Service" and flags the
                // setting.
                if (_itemActionTypeNotSet)
                {
                    if (setting.TextValue != RepairServiceTypeEnum.NotSet.ToString())
                    {
                        setting.TextValue = RepairServiceTypeEnum.NotSet.ToString();
                        setting.IsChanged = true;
                    }
                }
                else if (_itemActionTypeService)
                {
                    if (setting.TextValue != RepairServiceTypeEnum.Service.ToString())
                    {
                        setting.TextValue = RepairServiceTypeEnum.Service.ToString();
                        setting.IsChanged = true;
                    }
                }
                else if (_itemActionTypeMissing)
                {
                    if (setting.TextValue != RepairServiceTypeEnum.Missing.ToString())
                    {
                        setting.TextValue = RepairServiceTypeEnum.Missing.ToString();
                        setting.IsChanged = true;
                    }
                }
                else
                {
                    // Reached when NotSet, Service and Missing are all false, whether or not
                    // _itemActionTypeRepair is true. Stored text other than "Repair" is then
                    // replaced and flagged.
                    if (setting.TextValue != RepairServiceTypeEnum.Repair.ToString())
                    {
                        setting.TextValue = RepairServiceTypeEnum.Repair.ToString();
                        setting.IsChanged = true;
                    }
                }
            }

            /// <summary>
            /// The argument must have a value, because .Value throws on null. true selects "any
            /// property" and false selects "contents change", so exactly one option is on after
            /// loading.
            /// </summary>
            private void SetVersioningModuleSetting(bool? settingValue)
            {
                // Goes through the setters, so each of the three properties raises its own
                // PropertyChanged, UpdateVersionValue first.
                UpdateVersionValue = settingValue.Value;
                // For example, a stored false gives IsVersioningContentsChange true and
                // IsVersioningAnyProperty false.
                IsVersioningContentsChange = settingValue.Value == false;
                IsVersioningAnyProperty = settingValue.Value == true;
            }

            /// <summary>
            /// Only the two option flags decide what is written: any property gives true and
            /// contents change gives false. Reading .Value throws if the stored flag is null,
            /// before any comparison.
            /// </summary>
            private void UpdateVersioningModuleSetting(SettingDTO setting)
            {
                // For example, with any property selected and a stored true, BooleanValue.Value is
                // true, so nothing is written or flagged.
                if (_isVersioningAnyProperty)
                {
                    if (setting.BooleanValue.Value == false)
                    {
                        setting.BooleanValue = true;
                        setting.IsChanged = true;
                    }
                }
                else if (_isVersioningContentsChange)
                {
                    // Writes false only when the stored flag is true, so an unchanged contents
                    // change selection stays unflagged.
                    if (setting.BooleanValue.Value == true)
                    {
                        setting.BooleanValue = false;
                        setting.IsChanged = true;
                    }
                }
                else
                {
                    // Reached only when both versioning flags are false, which after a load
                    // requires the view to clear the selected one.
                    throw new SystemException("Update Version Module not set");
                }
            }

            /// <summary>
            /// Only the exact, case-sensitive text "UKCA" selects UKCA. Anything else, including
            /// null, "ukca" or an empty string, loads as CE and is rewritten as "CE" on the next
            /// save.
            /// </summary>
            private void SetRegistrationBody(string setting)
            {
                // Matches against the literal texts "UKCA" and "CE". These literals must stay
                // identical to the ones UpdateRegistrationBody writes, or a saved value would load
                // as the other body.
                switch (setting)
                {
                    case "UKCA":
                        // Set through the properties, so each flag raises its own PropertyChanged.
                        RegistrationBodyUKCA = true;
                        RegistrationBodyCE = false;
                        break;
                    case "CE":
                    default:
                        RegistrationBodyUKCA = false;
                        RegistrationBodyCE = true;
                        break;
                }
            }

            /// <summary>
            /// CE is checked first, so if both flags are true the stored text becomes "CE".
            /// </summary>
            private void UpdateRegistrationBody(SettingDTO setting)
            {
                // For example, with UKCA selected and stored text "UKCA", the first branch is
                // skipped, the second finds equal text and nothing is flagged.
                if (_registrationBodyCE)
                {
                    if (setting.TextValue != "CE")
                    {
                        setting.TextValue = "CE";
                        setting.IsChanged = true;
                    }
                }
                else if (_registrationBodyUKCA)
                {
                    if (setting.TextValue != "UKCA")
                    {
                        setting.TextValue = "UKCA";
                        setting.IsChanged = true;
                    }
                }
                else
                {
                    // Reached only when both body flags are false, which after a load requires the
                    // view to have cleared the selected one.
                    throw new SystemException("Registration Body not set");
                }
            }

            /// <summary>
            /// Read-only, and the same instance the outer view model sends in the save request.
            /// </summary>
            public SiteSettingsUpdateDTO Model
            {
                // Exposes the DTO that UpdateBaseModel edits in place, so reading it after
                // UpdateBaseModel gives the values ready to send.
                get { return _model; }
            }

            #region Update Setting metrhods
            /// <summary>
            /// The long settings arrive widened to double. A null stored number compares unequal,
            /// so it is written and flagged.
            /// </summary>
            private void CheckNumeric(SettingDTO setting, double value)
            {
                // Lifted nullable comparison. For example, a stored 30.0 against a field of 30
                // compares equal and is left alone, and a NaN value always compares unequal and is
                // rewritten on every save.
                if (setting.NumberValue != value)
                {
                    setting.NumberValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Uses ordinal string equality, so a change in case or whitespace alone counts as a
            /// change. A null field against an empty stored string also counts as a change.
            /// </summary>
            private void CheckString(SettingDTO setting, string value)
            {
                // Assigns the field's string reference into the DTO. Strings are immutable, so
                // later edits through the property reach the DTO only on the next UpdateBaseModel.
                if (setting.TextValue != value)
                {
                    setting.TextValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Lifted nullable comparison against the stored flag. For example, stored true against
            /// false differs and is written and flagged, while stored false against false is left
            /// alone.
            /// </summary>
            private void CheckBool(SettingDTO setting, bool value)
            {
                if (setting.BooleanValue != value)
                {
                    setting.BooleanValue = value;
                    setting.IsChanged = true;
                }
            }

            private void CheckDate(SettingDTO setting, DateTime value)
            {
                if (setting.DateValue != value)
                {
                    setting.DateValue = value;
                    setting.IsChanged = true;
                }
            } 
            #endregion

            /// <summary>
            /// Equality and the hash use only the wrapped model's Id. Two wrappers over different
            /// loads of the same site compare equal, so assigning a freshly loaded wrapper to
            /// Setting may raise no PropertyChanged. Reading Id throws if the model is null.
            /// </summary>
            public override bool Equals(object obj)
            {
                // The as cast yields null both for a null argument and for any other type, so both
                // return false.
                SettingsViewModel other = obj as SettingsViewModel;
                if (other != null)
                {
                    return _model.Id.Equals(other._model.Id);
                }
                return false;
            }

            /// <summary>
            /// Uses the same Id as Equals, so wrappers that compare equal also hash alike in
            /// dictionaries and hash sets.
            /// </summary>
            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }

        }

        
        /// <summary>
        /// Set once by the importing constructor. It is used only for the pack expiry lookup, while
        /// loading and saving settings go through the inherited DataService.
        /// </summary>
        private readonly ISettingsManagementDataService _settingsManDataService;
        /// <summary>
        /// Options for the pack expiry picker, filled asynchronously during initialisation. It may
        /// still be null when the settings arrive.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> _packExpiryPeriodList;
        /// <summary>
        /// Replaced on each load callback. Save and DispatchSaveRequest read it to reach the edited
        /// DTO.
        /// </summary>
        private SettingsViewModel _setting;

        /// <summary>
        /// MEF builds this view model through this constructor and supplies the data service from
        /// its container.
        /// </summary>
        [ImportingConstructor]
        public GeneralSettingsEditViewModel(ISettingsManagementDataService settingsManDataService)
        {

            _settingsManDataService = settingsManDataService;
        }

        /// <summary>
        /// Null until the load request's callback runs. The view has nothing to bind to before
        /// then.
        /// </summary>
        public SettingsViewModel Setting
        {
            get { return _setting; }
            set
            {
                // The comparison uses the Equals override, so a wrapper over a model with the same
                // Id counts as unchanged and is not stored.
                if (_setting != value)
                {
                    _setting = value;
                    RaisePropertyChanged(() => Setting);
                }
            }
        }

        /// <summary>
        /// Replaced as a whole rather than filled item by item, so the view picks up new options
        /// through PropertyChanged on PackExpiryList.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> PackExpiryList
        {
            get { return _packExpiryPeriodList; }
            set
            {
                if (_packExpiryPeriodList != value)
                {
                    _packExpiryPeriodList = value;
                    RaisePropertyChanged(() => PackExpiryList);
                }
            }

        }

       

        /// <summary>
        /// The expiry list loads independently of the settings request, so the two can complete in
        /// either order.
        /// </summary>
        protected override void InitViewData()
        {
            // The base initialisation runs before this screen queues its own asynchronous action.
            base.InitViewData();
            // The callback wraps the returned list in a new ObservableCollection. A null list
            // would throw ArgumentNullException in that collection's constructor.
            this.AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetPackExpiryPeriods, list => { PackExpiryList = new ObservableCollection<LookupHeaderDTO>(list); });
        }

        /// <summary>
        /// The add path edits the settings of the user's default site location, whatever was
        /// requested.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            // The base behaviour runs before the load request is sent, so the callback below
            // replaces Model after anything the base sets up.
            base.OnNavigateToViewForAdding();

            Title = "General Settings";

            // Loads the GeneralSettings group for the default site location id, the same group the
            // edit path requests for a given id.
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest {EntityId  = AuthorizationService.DefaultSiteLocationId, GroupType = SettingGroupEnum.GeneralSettings   }, response =>
            {
                // Model and Setting must wrap the same DTO instance, because saving sends
                // Setting.Model after UpdateBaseModel has changed it in place.
                Model = response.Entity;
                Setting = new SettingsViewModel(Model);
            });
        }

        /// <summary>
        /// An empty placeholder only. The real model replaces it when the settings request returns.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // An empty DTO whose Settings list is not filled here. UpdateBaseModel never runs on
            // it, because Save returns while Setting is null.
            Model = new SiteSettingsUpdateDTO();
        }

        /// <summary>
        /// The id is the site location whose settings are loaded. The callback runs only after the
        /// response arrives and Setting is built, so anything it triggers can rely on Setting being
        /// set.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id,Action callback)
        {
            Title = "General Settings";

            // Loads the GeneralSettings group for the site location given by id.
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new GetSiteSettingsUpdateRequest { EntityId = id, GroupType = SettingGroupEnum.GeneralSettings }, response =>
            {
                Model = response.Entity;
                Setting = new SettingsViewModel(Model);
                // Invoked directly, so a null callback throws NullReferenceException after Model
                // and Setting have already been replaced.
                callback.Invoke();
            });
        }

        /// <summary>
        /// The permission reported to the base class for saving this screen.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.SettingUpdate;
        }

        /// <summary>
        /// Copies the edits into the DTO's settings and sets their IsChanged flags first, so the
        /// base save and the change check in DispatchSaveRequest see them. Throws if an exclusive
        /// option is left unset, and nothing is sent.
        /// </summary>
        public override void Save()
        {
            // Returns quietly while the load has not completed, so a save before the response
            // touches neither the placeholder model nor the server.
            if (Setting == null) return;
            // A SystemException from an exclusive option left unset propagates out of Save from
            // here, before base.Save runs.
            Setting.UpdateBaseModel();
            // Runs only after UpdateBaseModel has finished writing into Setting.Model, so the base
            // save sees the updated DTO and its IsChanged flags.
            base.Save();
        }

        /// <summary>
        /// Sends the whole settings list when at least one setting is flagged. The server receives
        /// unchanged settings too, each with IsChanged false.
        /// </summary>
        protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved)
        {
            // Setting.Model is the same object as Model here, since the load callbacks build
            // Setting from Model. One flagged setting is enough to send the whole list.
            if (Setting.Model.Settings.Any(x => x.IsChanged == true))
            {
                // Sends Setting.Model as edited in place by UpdateBaseModel. The response's entity
                // is then handed to onSaved.
                DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(new SaveSiteSettingsUpdateRequest { Entity = Setting.Model }, response =>
                {
                    // Clears the cached client site settings before reporting success, so other
                    // screens reload the new values instead of the old ones.
                    DataService.Invalidate("SiteSettingsClient");

                    // Only called on the send path. When nothing changed, onSaved is never invoked
                    // and the user only gets a notification.
                    onSaved(response.Entity);
                });
            }
            else
            {
                // Shown instead of sending, for example when the screen is opened and saved
                // without any edit that differs from the stored values.
                RaiseNotificationRequest("Save Settings", "No settings have been changed");
            }

        }
    }
}

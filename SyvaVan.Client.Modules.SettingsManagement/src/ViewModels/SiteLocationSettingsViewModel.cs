/*
 * Loads one site's settings in the SiteNonScreen group, presents them as one bindable property per
 * known setting code, and saves any edits back. Both navigation paths send a
 * GetSiteSettingsUpdateRequest. In the response callback they set Model to the returned DTO and
 * wrap it in a new SettingsViewModel. The add path asks for
 * AuthorizationService.DefaultSiteLocationId and the edit path for the id it is given. Save first
 * has the wrapper copy its fields into the DTO's SettingDTO objects, marking each one that
 * differs, and then calls the base Save. DispatchSaveRequest sends the DTO only when some setting
 * is marked, and after a successful save it invalidates the "SiteSettingsClient" cache before the
 * caller's completion callback runs.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Edit screen for one site's settings. Only the SiteNonScreen group is loaded and saved, and a
    /// save request goes out only when at least one setting actually differs from what was loaded.
    /// </summary>
    [Export(typeof (ISiteLocationSettingsViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class SiteLocationSettingsViewModel :
        AddEditRecordViewModel<SiteSettingsUpdateDTO>, ISiteLocationSettingsViewModel
    {
        /// <summary>
        /// Null until a load response arrives, so Save before loading has finished would fail on
        /// Setting.
        /// </summary>
        private SettingsViewModel _setting;

        /// <summary>
        /// MEF creates the instance through this constructor, which takes no imports and sets
        /// nothing; all state comes from the navigation callbacks below.
        /// </summary>
        [ImportingConstructor]
        public SiteLocationSettingsViewModel()
        {
        }

        /// <summary>
        /// Bindable access to the nested wrapper. Edits made through its properties stay in its own
        /// fields and reach the DTO only when UpdateBaseModel runs during Save.
        /// </summary>
        public SettingsViewModel Setting
        {
            get { return _setting; }
            set
            {
                // SettingsViewModel overrides Equals but not the == and != operators, so this is a
                // reference comparison. A new wrapper over a DTO with the same Id still counts as
                // different and raises the notification.
                if (_setting != value)
                {
                    _setting = value;
                    RaisePropertyChanged(() => Setting);
                }
            }
        }

        protected override void CreateDefaultModel()
        {
            // Gives Model an empty DTO. No wrapper is built over this instance, so Setting stays
            // null until a load callback replaces Model and builds one.
            Model = new SiteSettingsUpdateDTO();
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            // Set before the request is dispatched; the edit path uses the same text.
            Title = "Site Location Settings";

            // The add path still loads existing settings for the user's default site rather than
            // creating new ones. The empty model from CreateDefaultModel is replaced when the
            // response arrives.
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                new GetSiteSettingsUpdateRequest
                {
                    EntityId = AuthorizationService.DefaultSiteLocationId,
                    GroupType = SettingGroupEnum.SiteNonScreen
                }, response =>
                {
                    // The wrapper is rebuilt from the new model each time, so its fields always
                    // start from the loaded values and never carry over edits from a previous
                    // site.
                    Model = response.Entity;
                    // Built over the value Model holds right after the assignment. That DTO is the
                    // one the wrapper later writes edits into and DispatchSaveRequest sends.
                    Setting = new SettingsViewModel(Model);
                });
        }

        /// <summary>
        /// Performs the same steps as the load callbacks above.
        /// </summary>
        private void OnSiteSettingsLoaded(SiteSettingsUpdateResponse response)
        {
            Model = response.Entity;
            Setting = new SettingsViewModel(Model);
        }

        /// <summary>
        /// The callback passed in is invoked only inside the response handler, so it runs only if a
        /// load response arrives.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Site Location Settings";
            // Loads by the id passed in rather than by the default site. The edit path can show
            // any site's settings, while the add path always shows the user's default site.
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                new GetSiteSettingsUpdateRequest
                {
                    EntityId = id,
                    GroupType = SettingGroupEnum.SiteNonScreen
                }, response =>
                {
                    // The callback runs only after Setting exists, so the view never binds to a
                    // null wrapper.
                    Model = response.Entity;
                    Setting = new SettingsViewModel(Model);
                    callback();
                });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // The same permission applies whichever navigation path opened the screen, since this
            // single override serves both.
            return PermissionEnum.EditSiteSettings;
        }

        /// <summary>
        /// Edited values live only in the wrapper's fields. They must be copied into the DTO and
        /// flagged as IsChanged before the base save runs, because DispatchSaveRequest looks only
        /// at those flags.
        /// </summary>
        public override void Save()
        {
            // Returning here also skips base.Save, so none of the save logic runs while no
            // settings have been loaded.
            if (Setting == null) return;
            // Writes edits into the SettingDTO objects held by Setting.Model. For example, a
            // TOMSEnabled box changed from false to true sets that setting's BooleanValue to true
            // and its IsChanged to true.
            Setting.UpdateBaseModel();
            base.Save();
        }

        /// <summary>
        /// For example, ticking SteelcoActive and then unticking it before saving leaves
        /// _steelcoActive equal to the loaded BooleanValue. CheckBool then flags nothing, Any
        /// returns false and only the notice appears.
        /// </summary>
        protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved)
        {
            // If nothing changed, no request is sent and onSaved is not called. The user gets a
            // notice instead of a save.
            if (Setting.Model.Settings.Any(x => x.IsChanged))
            {
                // The whole Setting.Model is sent as Entity, unchanged settings included, and each
                // SettingDTO carries its own IsChanged flag.
                DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                    new SaveSiteSettingsUpdateRequest
                    {
                        Entity = Setting.Model
                    }, response =>
                    {
                        // Clears the client's cached site settings so that other screens read the
                        // newly saved values.
                        DataService.Invalidate("SiteSettingsClient");
                        // Invalidation happens before onSaved, so the cache is already cleared
                        // when the caller's completion logic runs. onSaved receives the DTO from
                        // the response, not the one that was sent.
                        onSaved(response.Entity);
                    });
            }
            else
                RaiseNotificationRequest("Save Settings", "No settings have been changed");
        }

        /// <summary>
        /// Flattens the DTO's list of settings into one bindable property per known ReferenceCode.
        /// Settings with other codes are ignored in both directions and are never marked changed.
        /// </summary>
        public sealed class SettingsViewModel : NotificationObject
        {
            /// <summary>
            /// The DTO passed to the constructor, kept by reference. UpdateBaseModel changes its
            /// SettingDTO objects in place, so the DTO that Model exposes is the one that receives
            /// the edits.
            /// </summary>
            private readonly SiteSettingsUpdateDTO _model;

            /// <summary>
            /// One backing field per handled ReferenceCode, 25 in all: ten bool and fifteen string.
            /// Strings start null and bools start false. If the loaded DTO has no setting for a
            /// code, its field keeps that default, and UpdateBaseModel, which visits only settings
            /// present in the DTO, never writes it anywhere.
            /// </summary>
            private bool _enableScopeCheck;
            private bool _enableMultiSiteProcessingCheck;
            /// <summary>
            /// Starts at false like the other flags. The explicit initialiser has no other effect.
            /// </summary>
            private bool _externalCycleNumberUpdateByPermission = false;
            private bool _offsiteDecontamination;
            /// <summary>
            /// The four screen colour fields hold the setting's TextValue exactly as stored;
            /// nothing in this class parses or checks that text.
            /// </summary>
            private string _screenWarningBackValue;
            private string _screenWarningForeValue;
            private string _screenFailureBackValue;
            private string _screenFailureForeValue;
            private bool _iprActive;
            private string _iprLocation;
            private string _iprAuthToken;
            private bool _steelcoActive;
            /// <summary>
            /// Connection strings and table names are also plain text settings, loaded, edited and
            /// compared as free text in the same way as the colours.
            /// </summary>
            private string _steelcoConnectionString;
            private string _steelcoTableName;
            private bool _theatreManEnabled;
            private string _theatreManConnectionString;
            private string _theatreManTableName;
            private bool _tomsEnabled;
            private string _tomsConnectionString;
            private string _tomsTableName;
            private bool _sapphireTheatreEnabled;
            private string _sapphireTheatreConnectionString;
            private string _sapphireTheatrePackTableName;
            private string _sapphireTheatreStockTableName;
            private bool _trophon2Active;

            /// <summary>
            /// The setters are used here, so property-change notifications fire during
            /// construction. No listeners are attached yet, so they have no effect.
            /// </summary>
            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                // Kept so that UpdateBaseModel can later walk the same Settings list; the
                // constructor itself only reads from it.
                _model = model;

                // If two settings share a ReferenceCode, the last one wins here. On save, both
                // receive the same value.
                foreach (var setting in model.Settings)
                {
                    // Codes that match no case pass through the switch without effect, and a
                    // setting whose SettingDefinition is null throws NullReferenceException here.
                    // The cases here and in UpdateBaseModel must pair each code with the same
                    // field. A code handled only here is shown but never written back, and a code
                    // handled only there is written back from a field that was never loaded.
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.WarningScreenBackColour:
                            // Text settings are copied as they are, null included. Assigning null
                            // to a field that is already null changes nothing and raises no
                            // notification.
                            WarningScreenBackValue = setting.TextValue;
                            break;
                        case SettingEnum.WarningScreenForeColour:
                            WarningScreenForeValue = setting.TextValue;
                            break;
                        case SettingEnum.FailureScreenBackColour:
                            FailureScreenBackValue = setting.TextValue;
                            break;
                        case SettingEnum.FailureScreenForeColour:
                            FailureScreenForeValue = setting.TextValue;
                            break;
                        case SettingEnum.OffsiteDecontamination:
                            // Every boolean setting is assumed to have a value. A null
                            // BooleanValue throws InvalidOperationException and stops the screen
                            // from loading.
                            OffsiteDecontamination = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ExternalCycleNumberUpdateByPermission:
                            ExternalCycleNumberUpdateByPermission = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TrackEditsEnableIpr:
                            IprActive = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TrackEditsIprLocation:
                            IprLocation = setting.TextValue;
                            break;
                        case SettingEnum.TrackEditsIprAuthToken:
                            IprAuthToken = setting.TextValue;
                            break;
                        case SettingEnum.EnableScopeCheck:
                            EnableScopeCheck = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.EnableMultiSiteProcessingCheck:
                            EnableMultiSiteProcessingCheck = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TheatreManEnabled:
                            TheatreManEnabled = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TheatreManConnectionString:
                            TheatreManConnectionString = setting.TextValue;
                            break;
                        case SettingEnum.TheatreManTableName:
                            TheatreManTableName = setting.TextValue;
                            break;
                        case SettingEnum.SapphireTheatreEnabled:
                            SapphireTheatreEnabled = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.SapphireTheatreConnectionString:
                            SapphireTheatreConnectionString = setting.TextValue;
                            break;
                        case SettingEnum.SapphireTheatrePackTableName:
                            SapphireTheatrePackTableName = setting.TextValue;
                            break;
                        case SettingEnum.SapphireTheatreStockTableName:
                            SapphireTheatreStockTableName = setting.TextValue;
                            break;
                        case SettingEnum.TOMSEnabled:
                            TOMSEnabled = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TOMSConnectionString:
                            TOMSConnectionString = setting.TextValue;
                            break;
                        case SettingEnum.TOMSTableName:
                            TOMSTableName = setting.TextValue;
                            break;
                        case SettingEnum.SteelcoActive:
                            SteelcoActive = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.SteelcoConnectionString:
                            SteelcoConnectionString = setting.TextValue;
                            break;
                        case SettingEnum.SteelcoTableName:
                            SteelcoTableName = setting.TextValue;
                            break;
                        case SettingEnum.Trophon2Active:
                            Trophon2Active = setting.BooleanValue.Value;
                            break;
                    }
                }
            }

            /// <summary>
            /// Writes the fields back into the same SettingDTO objects that were loaded, flagging
            /// only those whose value differs. Running it twice with no edits in between flags
            /// nothing new.
            /// </summary>
            public void UpdateBaseModel()
            {
                // Reads the backing fields directly instead of the properties. The values are the
                // same, and no notifications fire while writing back.
                foreach (var setting in _model.Settings)
                {
                    switch (setting.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.WarningScreenBackColour:
                            // The comparison is ordinal string equality. Null and empty count as
                            // different, so clearing a null field to empty marks it changed.
                            CheckString(setting, _screenWarningBackValue);
                            break;
                        case SettingEnum.WarningScreenForeColour:
                            CheckString(setting, _screenWarningForeValue);
                            break;
                        case SettingEnum.FailureScreenBackColour:
                            CheckString(setting, _screenFailureBackValue);
                            break;
                        case SettingEnum.FailureScreenForeColour:
                            CheckString(setting, _screenFailureForeValue);
                            break;
                        case SettingEnum.OffsiteDecontamination:
                            // The nullable BooleanValue is compared with the field. For example,
                            // loaded true and a field of false differ, so BooleanValue becomes
                            // false and IsChanged becomes true.
                            CheckBool(setting, _offsiteDecontamination);
                            break;
                        case SettingEnum.ExternalCycleNumberUpdateByPermission:
                            CheckBool(setting, _externalCycleNumberUpdateByPermission);
                            break;
                        case SettingEnum.TrackEditsEnableIpr:
                            CheckBool(setting, _iprActive);
                            break;
                        case SettingEnum.TrackEditsIprLocation:
                            CheckString(setting, _iprLocation);
                            break;
                        case SettingEnum.TrackEditsIprAuthToken:
                            CheckString(setting, _iprAuthToken);
                            break;
                        case SettingEnum.EnableScopeCheck:
                            CheckBool(setting, _enableScopeCheck);
                            break;
                        case SettingEnum.EnableMultiSiteProcessingCheck:
                            CheckBool(setting, _enableMultiSiteProcessingCheck);
                            break;
                        case SettingEnum.TheatreManEnabled:
                            CheckBool(setting, _theatreManEnabled);
                            break;
                        case SettingEnum.TheatreManConnectionString:
                            CheckString(setting, _theatreManConnectionString);
                            break;
                        case SettingEnum.TheatreManTableName:
                            CheckString(setting, _theatreManTableName);
                            break;
                        case SettingEnum.SapphireTheatreEnabled:
                            CheckBool(setting, _sapphireTheatreEnabled);
                            break;
                        case SettingEnum.SapphireTheatreConnectionString:
                            CheckString(setting, _sapphireTheatreConnectionString);
                            break;
                        case SettingEnum.SapphireTheatrePackTableName:
                            CheckString(setting, _sapphireTheatrePackTableName);
                            break;
                        case SettingEnum.SapphireTheatreStockTableName:
                            CheckString(setting, _sapphireTheatreStockTableName);
                            break;
                        case SettingEnum.TOMSEnabled:
                            CheckBool(setting, _tomsEnabled);
                            break;
                        case SettingEnum.TOMSConnectionString:
                            CheckString(setting, _tomsConnectionString);
                            break;
                        case SettingEnum.TOMSTableName:
                            CheckString(setting, _tomsTableName);
                            break;
                        case SettingEnum.SteelcoActive:
                            CheckBool(setting, _steelcoActive);
                            break;
                        case SettingEnum.SteelcoConnectionString:
                            CheckString(setting, _steelcoConnectionString);
                            break;
                        case SettingEnum.SteelcoTableName:
                            CheckString(setting, _steelcoTableName);
                            break;
                        case SettingEnum.Trophon2Active:
                            CheckBool(setting, _trophon2Active);
                            break;
                    }
                }
            }

            /// <summary>
            /// All 25 properties below share this pattern. The setter compares with != (ordinal for
            /// strings, by value for bools) and stores the value and raises PropertyChanged only
            /// when it differs, so rebinding an equal value sends no notification. Any string typed
            /// in, null or empty included, reaches UpdateBaseModel unchanged.
            /// </summary>
            public string WarningScreenForeValue
            {
                get { return _screenWarningForeValue; }
                set
                {
                    if (_screenWarningForeValue != value)
                    {
                        _screenWarningForeValue = value;
                        RaisePropertyChanged(() => WarningScreenForeValue);
                    }
                }
            }

            public string WarningScreenBackValue
            {
                get { return _screenWarningBackValue; }
                set
                {
                    if (_screenWarningBackValue != value)
                    {
                        _screenWarningBackValue = value;
                        RaisePropertyChanged(() => WarningScreenBackValue);
                    }
                }
            }

            public string FailureScreenForeValue
            {
                get { return _screenFailureForeValue; }
                set
                {
                    if (_screenFailureForeValue != value)
                    {
                        _screenFailureForeValue = value;
                        RaisePropertyChanged(() => FailureScreenForeValue);
                    }
                }
            }

            public string FailureScreenBackValue
            {
                get { return _screenFailureBackValue; }
                set
                {
                    if (_screenFailureBackValue != value)
                    {
                        _screenFailureBackValue = value;
                        RaisePropertyChanged(() => FailureScreenBackValue);
                    }
                }
            }

            public bool EnableScopeCheck
            {
                get { return _enableScopeCheck; }
                set
                {
                    if (_enableScopeCheck != value)
                    {
                        _enableScopeCheck = value;
                        RaisePropertyChanged(() => EnableScopeCheck);
                    }
                }
            }

            public bool EnableMultiSiteProcessingCheck
            {
                get { return _enableMultiSiteProcessingCheck; }
                set
                {
                    if (_enableMultiSiteProcessingCheck != value)
                    {
                        _enableMultiSiteProcessingCheck = value;
                        RaisePropertyChanged(() => EnableMultiSiteProcessingCheck);
                    }
                }
            }

            public bool OffsiteDecontamination
            {
                get { return _offsiteDecontamination; }
                set
                {
                    if (_offsiteDecontamination != value)
                    {
                        _offsiteDecontamination = value;
                        RaisePropertyChanged(() => OffsiteDecontamination);
                    }
                }
            }

            public bool ExternalCycleNumberUpdateByPermission
            {
                get { return _externalCycleNumberUpdateByPermission; }
                set
                {
                    if (_externalCycleNumberUpdateByPermission != value)
                    {
                        _externalCycleNumberUpdateByPermission = value;
                        RaisePropertyChanged(() => ExternalCycleNumberUpdateByPermission);
                    }
                }
            }

            public bool IprActive
            {
                get { return _iprActive; }
                set
                {
                    if (_iprActive != value)
                    {
                        _iprActive = value;
                        RaisePropertyChanged(() => IprActive);
                    }
                }
            }

            public string IprLocation
            {
                get { return _iprLocation; }
                set
                {
                    if (_iprLocation != value)
                    {
                        _iprLocation = value;
                        RaisePropertyChanged(() => IprLocation);
                    }
                }
            }

            public string IprAuthToken
            {
                get { return _iprAuthToken; }
                set
                {
                    if (_iprAuthToken != value)
                    {
                        _iprAuthToken = value;
                        RaisePropertyChanged(() => IprAuthToken);
                    }
                }
            }

            public bool TheatreManEnabled
            {
                get { return _theatreManEnabled; }
                set
                {
                    if (_theatreManEnabled != value)
                    {
                        _theatreManEnabled = value;
                        RaisePropertyChanged(() => TheatreManEnabled);
                    }
                }
            }

            public string TheatreManConnectionString
            {
                get { return _theatreManConnectionString; }
                set
                {
                    if (_theatreManConnectionString != value)
                    {
                        _theatreManConnectionString = value;
                        RaisePropertyChanged(() => TheatreManConnectionString);
                    }
                }
            }

            public string TheatreManTableName
            {
                get { return _theatreManTableName; }
                set
                {
                    if (_theatreManTableName != value)
                    {
                        _theatreManTableName = value;
                        RaisePropertyChanged(() => TheatreManTableName);
                    }
                }
            }

            public bool SapphireTheatreEnabled
            {
                get { return _sapphireTheatreEnabled; }
                set
                {
                    if (_sapphireTheatreEnabled != value)
                    {
                        _sapphireTheatreEnabled = value;
                        RaisePropertyChanged(() => SapphireTheatreEnabled);
                    }
                }
            }

            public string SapphireTheatreConnectionString
            {
                get { return _sapphireTheatreConnectionString; }
                set
                {
                    if (_sapphireTheatreConnectionString != value)
                    {
                        _sapphireTheatreConnectionString = value;
                        RaisePropertyChanged(() => SapphireTheatreConnectionString);
                    }
                }
            }

            public string SapphireTheatrePackTableName
            {
                get { return _sapphireTheatrePackTableName; }
                set
                {
                    if (_sapphireTheatrePackTableName != value)
                    {
                        _sapphireTheatrePackTableName = value;
                        RaisePropertyChanged(() => SapphireTheatrePackTableName);
                    }
                }
            }

            public string SapphireTheatreStockTableName
            {
                get { return _sapphireTheatreStockTableName; }
                set
                {
                    if (_sapphireTheatreStockTableName != value)
                    {
                        _sapphireTheatreStockTableName = value;
                        RaisePropertyChanged(() => SapphireTheatreStockTableName);
                    }
                }
            }

            public bool TOMSEnabled
            {
                get { return _tomsEnabled; }
                set
                {
                    if (_tomsEnabled != value)
                    {
                        _tomsEnabled = value;
                        RaisePropertyChanged(() => TOMSEnabled);
                    }
                }
            }

            public string TOMSConnectionString
            {
                get { return _tomsConnectionString; }
                set
                {
                    if (_tomsConnectionString != value)
                    {
                        _tomsConnectionString = value;
                        RaisePropertyChanged(() => TOMSConnectionString);
                    }
                }
            }

            public string TOMSTableName
            {
                get { return _tomsTableName; }
                set
                {
                    if (_tomsTableName != value)
                    {
                        _tomsTableName = value;
                        RaisePropertyChanged(() => TOMSTableName);
                    }
                }
            }

            public bool SteelcoActive
            {
                get { return _steelcoActive; }
                set
                {
                    if (_steelcoActive != value)
                    {
                        _steelcoActive = value;
                        RaisePropertyChanged(() => SteelcoActive);
                    }
                }
            }

            public string SteelcoConnectionString
            {
                get { return _steelcoConnectionString; }
                set
                {
                    if (_steelcoConnectionString != value)
                    {
                        _steelcoConnectionString = value;
                        RaisePropertyChanged(() => SteelcoConnectionString);
                    }
                }
            }

            public string SteelcoTableName
            {
                get { return _steelcoTableName; }
                set
                {
                    if (_steelcoTableName != value)
                    {
                        _steelcoTableName = value;
                        RaisePropertyChanged(() => SteelcoTableName);
                    }
                }
            }

            public bool Trophon2Active
            {
                get { return _trophon2Active; }
                set
                {
                    if (_trophon2Active != value)
                    {
                        _trophon2Active = value;
                        RaisePropertyChanged(() => Trophon2Active);
                    }
                }
            }

            /// <summary>
            /// Read-only access to the wrapped DTO. DispatchSaveRequest reads it both for the
            /// IsChanged check and as the request's Entity, so the check and the sent data always
            /// refer to the same object that UpdateBaseModel wrote into.
            /// </summary>
            public SiteSettingsUpdateDTO Model
            {
                get { return _model; }
            }

            /// <summary>
            /// Nothing in this class calls this method or CheckDate. They are available for number
            /// and date settings.
            /// </summary>
            private void CheckNumeric(SettingDTO setting, double value)
            {
                if (setting.NumberValue != value)
                {
                    setting.NumberValue = value;
                    // These helpers only ever set IsChanged to true; nothing in this class sets it
                    // back to false.
                    setting.IsChanged = true;
                }
            }

            private void CheckString(SettingDTO setting, string value)
            {
                // For example, a loaded "Red" and a field holding "red" differ under ordinal
                // comparison, so the text becomes "red" and the setting is flagged. Identical text
                // leaves both the value and the flag as they were.
                if (setting.TextValue != value)
                {
                    setting.TextValue = value;
                    setting.IsChanged = true;
                }
            }
            /// <summary>
            /// Comparing a nullable bool with a bool is false when the setting is null. A null
            /// stored value is therefore always overwritten and flagged, although the constructor
            /// would already have thrown on it.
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
            /// Like the other helpers, it compares before writing, so an equal value leaves both
            /// DateValue and IsChanged untouched.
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
            /// Equality and the hash follow the wrapped DTO's Id only, so two wrappers over the
            /// same site settings are equal even if their edited fields differ.
            /// </summary>
            public override bool Equals(object obj)
            {
                // The as cast yields null for null and for any object that is not a
                // SettingsViewModel, so those compare unequal.
                var other = obj as SettingsViewModel;
                if (other != null)
                {
                    return _model.Id.Equals(other._model.Id);
                }
                return false;
            }

            public override int GetHashCode()
            {
                // Uses the same Id as Equals, so wrappers that compare equal produce the same hash
                // code.
                return _model.Id.GetHashCode();
            }
        }
    }
}

/*
 * Lets a user view and edit system-wide settings that arrive as a list of typed setting rows, plus
 * three feature flags carried directly on the update DTO. On navigation it first builds an empty
 * model, then requests the current settings. When the reply arrives, it wraps the returned DTO in
 * the nested SystemSettingsViewModel, which unpacks each row into a bindable property keyed by its
 * SystemSettingEnum. On save, UpdateBaseModel writes the edited properties back into the same rows
 * and flags the ones that differ. DispatchSaveRequest sends the DTO only when a row or one of the
 * outer feature flags has changed, and OnSaved then copies the flags into AuthorizationService.
 * The outer and nested view models share one DTO instance, so flag edits and row edits travel in
 * one request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Utils;
using SyvaVan.Common.Validation.Core.CustomValidation;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under ISystemSettingEditViewModel. RegionMemberLifetime with KeepAlive =
    /// false lets Prism remove this view model from its region when it is deactivated, rather than
    /// keeping it alive there.
    /// </summary>
    [Export(typeof(ISystemSettingEditViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class SystemSettingEditViewModel : AddEditViewModel<SystemSettingUpdateDTO>, ISystemSettingEditViewModel
    {
        #region Properties

        /// <summary>
        /// Backing list for EmailHostType; InitViewData replaces it with a fresh two-entry
        /// collection each time it runs.
        /// </summary>
        private ObservableCollection<EmailHostOption> _emailHostType;
        /// <summary>
        /// Backing list for GS1BarcodeFormatOptions, rebuilt in InitViewData the same way as the
        /// email host list.
        /// </summary>
        private ObservableCollection<GS1BarcodeFormatOption> _gs1BarcodeFormatOptions;
        /// <summary>
        /// Pairs display text with an EmailHostEnum member so a picker can show the text while the
        /// enum value is what gets assigned to EmailHost.
        /// </summary>
        public class EmailHostOption
        {
            public string Description { get; set; }
            public EmailHostEnum EmailHost { get; set; }
        }

        /// <summary>
        /// The same pairing for GS1FormatEnum members; the two entries are created in InitViewData.
        /// </summary>
        public class GS1BarcodeFormatOption
        {
            public string Description { get; set; }
            public GS1FormatEnum GS1Format { get; set; }
        }

        /// <summary>
        /// Exposes the command built in the constructor. Its string parameter names the field to
        /// clear, and ClearSelection acts only on "BroadcastMessage".
        /// </summary>
        public ICommand ClearSelectionCommand => _clearCommand;

        /// <summary>
        /// Read-only pass-through to AuthorizationService, like the four properties below it. None
        /// raises PropertyChanged, so a binding shows the value read when it binds.
        /// </summary>
        public bool IsMultiSite
        {
            get
            {
                return AuthorizationService.IsMultiSite;
            }
        }
        public bool IsCloudHosted
        {
            get
            {
                return AuthorizationService.IsCloudHosted;
            }
        }

        public bool IsNetworkDeployed
        {
            get
            {
                return AuthorizationService.IsNetworkDeployed;
            }
        }

        public string ClickOnceLocation
        {
            get
            {
                return AuthorizationService.ClickOnceLocation;
            }
        }

        /// <summary>
        /// Licence identifier read from AuthorizationService for display; nothing in this class
        /// writes it.
        /// </summary>
        public string LicenceId
        {
            get
            {
                return AuthorizationService.LicenceId;
            }
        }

        /// <summary>
        /// Feature flag stored on the outer Model itself, not in a setting row, so UpdateBaseModel
        /// never touches it. Because no row's IsChanged records the edit, the setter sets
        /// _isChanged so DispatchSaveRequest still sends a request. Assigning the current value
        /// returns early and leaves _isChanged as it was.
        /// </summary>
        public bool HasSetChecking
        {
            get { return Model.HasSetChecking; }
            set
            {
                if (value == Model.HasSetChecking) return;
                Model.HasSetChecking = value;
                RaisePropertyChanged(() => HasSetChecking);
                _isChanged = true;
            }
        }

        /// <summary>
        /// Same pattern as HasSetChecking. After a successful save, OnSaved copies this value into
        /// AuthorizationService.HasImplantFunction.
        /// </summary>
        public bool HasImplantFunction
        {
            get { return Model.HasImplantFunction; }
            set
            {
                if (value == Model.HasImplantFunction) return;
                Model.HasImplantFunction = value;
                RaisePropertyChanged(() => HasImplantFunction);
                _isChanged = true;

            }
        }

        /// <summary>
        /// Same pattern again; OnSaved copies it into
        /// AuthorizationService.HasMachineProgramFunction.
        /// </summary>
        public bool HasMachineProgramFunction
        {
            get { return Model.HasMachineProgramFunction; }
            set
            {
                if (value == Model.HasMachineProgramFunction) return;
                Model.HasMachineProgramFunction = value;
                RaisePropertyChanged(() => HasMachineProgramFunction);
                _isChanged = true;

            }
        }
        /// <summary>
        /// Writes straight to Model.ConfirmPassword but, unlike the three flags above, does not set
        /// _isChanged. Changing only this value therefore does not by itself make
        /// DispatchSaveRequest send anything.
        /// </summary>
        public string ConfirmPassword
        {
            get { return Model.ConfirmPassword; }
            set
            {
                if (value == Model.ConfirmPassword) return;
                Model.ConfirmPassword = value;
                RaisePropertyChanged(() => ConfirmPassword);
            }
        }

        /// <summary>
        /// Null until the settings reply arrives in GetSystemSettings. Save returns early while it
        /// is null, and ClearSelection dereferences it.
        /// </summary>
        private SystemSettingsViewModel _setting;
        public SystemSettingsViewModel Setting
        {
            get { return _setting; }
            set
            {
                // This is a reference comparison: SystemSettingsViewModel overrides Equals but not
                // ==. A new wrapper around a DTO with the same Id therefore still replaces the old
                // one and raises PropertyChanged.
                if (_setting == value) return;
                _setting = value;
                RaisePropertyChanged(() => Setting);
            }
        }

        public ObservableCollection<EmailHostOption> EmailHostType
        {
            get
            {
                return _emailHostType;
            }
            set
            {
                // Reference comparison on the collection; InitViewData always assigns a new
                // instance, so the notification is raised on every call.
                if (_emailHostType == value)
                {
                    return;
                }

                _emailHostType = value;
                RaisePropertyChanged(() => EmailHostType);
            }
        }

        public ObservableCollection<GS1BarcodeFormatOption> GS1BarcodeFormatOptions
        {
            get
            {
                return _gs1BarcodeFormatOptions;
            }
            set
            {
                // Same reference check as EmailHostType; every InitViewData call raises the
                // notification.
                if (_gs1BarcodeFormatOptions == value)
                {
                    return;
                }

                _gs1BarcodeFormatOptions = value;
                RaisePropertyChanged(() => GS1BarcodeFormatOptions);
            }
        }
        #endregion

        #region Fields

        private readonly ISettingsManagementDataService _settingsManDataService;
        /// <summary>
        /// Created once in the constructor and handed out unchanged through ClearSelectionCommand.
        /// </summary>
        private readonly DelegateCommand<string> _clearCommand;
        #endregion

        #region Constructors

        /// <summary>
        /// MEF supplies both arguments when it composes this export.
        /// </summary>
        [ImportingConstructor]
        public SystemSettingEditViewModel(ISettingsManagementDataService settingsManDataService, ITrolleySiteValidator trolleySiteValidator)
        {
            _settingsManDataService = settingsManDataService;
            _clearCommand = new DelegateCommand<string>(ClearSelection);
        }

        #endregion

        #region Private Methods 

        /// <summary>
        /// Sends an empty GetSystemSettingUpdateRequest. The callback replaces Model with the
        /// returned entity and builds a new Setting around that same object. Afterwards Model and
        /// Setting.Model are one instance, so the outer flag setters edit the DTO that
        /// DispatchSaveRequest later sends. Until the callback runs, Model is the empty default
        /// from CreateDefaultModel and Setting keeps its earlier value.
        /// </summary>
        private void GetSystemSettings()
        {
            DataService.DispatchRequest<GetSystemSettingUpdateRequest, SystemSettingUpdateResponse>(new GetSystemSettingUpdateRequest(), (response) =>
            {
                Model = response.Entity;
                // The nested constructor unpacks every row at once. A numeric or boolean setting
                // whose typed value is null therefore throws here, inside the reply callback.
                Setting = new SystemSettingsViewModel(Model);
            });
        }
        /// <summary>
        /// Only "BroadcastMessage" is recognised; any other parameter does nothing. When it
        /// matches, Setting must already be non-null. The message becomes an empty string, which
        /// UpdateBaseModel later compares with the stored Value, so a stored null or any text is
        /// marked changed.
        /// </summary>
        void ClearSelection(string obj)
        {
            if (obj == "BroadcastMessage")
            {
                Setting.BroadcastMessage = string.Empty;
            }  
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Always true, so the save command is never disabled here. Whether there is anything to
        /// send is decided later in DispatchSaveRequest.
        /// </summary>
        public override bool CanSave()
        {
            return true;
        }
        public override void Save()
        {
            // Copies the edited values back into the setting rows and sets their IsChanged flags
            // before the base save runs. DispatchSaveRequest relies on those flags to decide
            // whether anything changed. Nothing is saved until the settings reply has arrived.
            if (Setting == null) return;
            Setting.UpdateBaseModel();
            base.Save();
        }

        #endregion

        #region Overriden Methods
        /// <summary>
        /// Covers edits that live outside the setting rows, which have no IsChanged flag of their
        /// own. The three feature-flag setters set it, and OnNavigatedToView clears it at the start
        /// of each visit.
        /// </summary>
        private bool _isChanged = false;
        /// <summary>
        /// Sends Setting.Model, the DTO shared with the outer Model, so the flags and the rows go
        /// out in one request. The onSaved callback receives that DTO once the EmptyResponse
        /// arrives. When nothing has changed, the request is never sent and onSaved is not invoked.
        /// </summary>
        protected override void DispatchSaveRequest(Action<SystemSettingUpdateDTO> onSaved)
        {
            // Example: toggling HasImplantFunction with no row edits leaves every row unflagged,
            // but _isChanged is true, so the request is sent. Editing only SessionPeriod from 20
            // to 30 flags that row through CheckNumberSetting and also sends. Setting must be
            // non-null at this point.
            if (_isChanged || Setting.Model.SystemSettings.Any(x => x.IsChanged))
            {         
                DataService.DispatchRequest<SaveSystemSettingUpdateRequest, EmptyResponse>(
                   new SaveSystemSettingUpdateRequest { Entity = Setting.Model },
                   (response) => onSaved(Setting.Model));
            }
            else
            {
                // The user is told nothing was saved. The return skips the request, so the onSaved
                // callback is never invoked.
                RaiseNotificationRequest("Save Settings", "No settings have been changed");
                return;
            
            }
        }

        /// <summary>
        /// Copies the three saved feature flags into AuthorizationService. Then it calls
        /// DataService.Invalidate for the "LookupsClient" and "SiteSettingsClient" keys, all before
        /// the base OnSaved runs.
        /// </summary>
        protected override void OnSaved(SystemSettingUpdateDTO entity)
        {
            AuthorizationService.HasSetCheckingFunction = HasSetChecking;
            AuthorizationService.HasImplantFunction = HasImplantFunction;
            AuthorizationService.HasMachineProgramFunction = HasMachineProgramFunction;
            DataService.Invalidate("LookupsClient");
            DataService.Invalidate("SiteSettingsClient");
            base.OnSaved(entity);
        }

        /// <summary>
        /// Gives a non-null DTO with an empty row list, so anything reading Model before the reply
        /// arrives sees no settings rather than null.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new SystemSettingUpdateDTO() { SystemSettings = new List<SystemSettingEditDTO>()};
        }

        /// <summary>
        /// Order matters. The default model exists before the base navigation runs, and _isChanged
        /// is cleared for this visit. Only then is the request sent, and its callback replaces the
        /// default model and builds Setting.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Licence Key and System Setting";
            this.CreateDefaultModel();

            base.OnNavigatedToView(navigationContext, callback);
            // Cleared after the base call and before the request, so only edits made during this
            // visit can force a save.
            _isChanged = false;
            GetSystemSettings();
        }      
        /// <summary>
        /// Runs the base initialisation first, then replaces both option collections with fresh
        /// instances. Their setters raise PropertyChanged so bound pickers pick up the new lists.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            EmailHostType = new ObservableCollection<EmailHostOption>();
            // Description is display text only; the EmailHostEnum member is the value that ends up
            // in EmailHost and is saved by name.
            EmailHostType.Add(new EmailHostOption { Description = "Local Host", EmailHost = EmailHostEnum.LocalHost });
            EmailHostType.Add(new EmailHostOption { Description = "Send Grid", EmailHost = EmailHostEnum.SendGrid });

            // Same approach for the barcode formats; the enum member is the value that reaches
            // GS1Format.
            GS1BarcodeFormatOptions = new ObservableCollection<GS1BarcodeFormatOption>();
            GS1BarcodeFormatOptions.Add(new GS1BarcodeFormatOption { Description = "TOMS", GS1Format = GS1FormatEnum.TOMS });
            GS1BarcodeFormatOptions.Add(new GS1BarcodeFormatOption { Description = "Pack Speciality", GS1Format = GS1FormatEnum.PackSpeciality });
        }



        /// <summary>
        /// Turns the list of setting rows into one typed property per recognised SystemSettingEnum
        /// and writes them back on request. It keeps a reference to the DTO it was built from and
        /// edits that DTO's rows in place. Equality and hash code follow the DTO's Id.
        /// </summary>
        public sealed class SystemSettingsViewModel : NotificationObject
        {
            /// <summary>
            /// The DTO passed to the constructor. UpdateBaseModel and
            /// UpdateLoginPasswordRequiresOptions modify its rows directly, not copies of them.
            /// </summary>
            private readonly SystemSettingUpdateDTO _model;

            /// <summary>
            /// The fields below hold the edited values. Rows change only when UpdateBaseModel runs,
            /// so property edits alone leave the DTO untouched.
            /// </summary>
            private int _sessionPeriod;
            private bool _enableMultiSiteTrolley;
            private bool _enableLongDescription;
            private bool _enableDespatchTrolleyReset;
            private int _transferTrolleyIdleMinutes;

            private string _missingLabelStyle;
            private bool _enableHeaderSearch;
            private bool _gTINHasCheckDigit;
            private bool _disableOldPackStock;
            private bool _transferPointInstrumentCharging;
            private bool _machineNoteBySite;
            private bool _machineFailureNoteBySite;

            private int _screenDefaultPageSize;
            private int _workstationStaleConnectionHours;

            //Email Settings
            private EmailHostEnum _emailHost;
            private string _emailUserName;
            /// <summary>
            /// Kept as plain text and written back to the EmailUserPassword row's Value, the same
            /// as the other string settings.
            /// </summary>
            private string _emailUserPassword;
            private string _confirmPassword;
            private bool _emailEnableSSL;
            private bool _emailNotification;
            private string _emailFromUserName;
            private int _emailPortNumber;
            private bool _emailUseDefaultCredentials;
            private bool _emailUseWebConfig;
            private string _emailHostName;

            //Login Settings
            private int _loginEncrypted;
            private int _loginMaximumAttempts;
            private int _loginLockedPeriod;

            private int _loginPasswordReminderPeriod;
            private int _loginPasswordMinimumLength;
            private int _loginPasswordMaximumLength;

            private int _loginPasswordHistory;
            private int _loginPasswordMaximumAge;

            private int _loginPasswordComplexityCategoryMix;
            private int _loginPasswordComplexityMinimumChars;
            /// <summary>
            /// The four requires flags have no rows of their own. They are unpacked from, and
            /// packed back into, the single LoginPasswordRequiresOptions row as a bitmask.
            /// </summary>
            private bool _loginPasswordRequiresUppercase;
            private bool _loginPasswordRequiresLowercase;
            private bool _loginPasswordRequiresNumber;
            private bool _loginPasswordRequiresSpecial;


            // Core Settings
            private string _broadcastMessage;

            /// <summary>
            /// GS1 barcode settings. The format is stored by enum name in a string row; the enabled
            /// flag is a boolean row.
            /// </summary>
            private bool _gs1BarcodeEnabled;
            private GS1FormatEnum _gs1Format;

            /// <summary>
            /// Each refresh-rate field maps to exactly one numeric row of the same name.
            /// </summary>
            private int _washAreaPriorityGridRefreshRate;
            private int _iapPriorityGridRefreshRate;
            private int _autoclavePriorityGridRefreshRate;
            private int _despatchPriorityGridRefreshRate;
            private int _slaGridRefreshRate;
            private int _slaStatusRefreshRate;
            private int _washAreaViewRefreshRate;
            private int _autoclaveAreaViewRefreshRate;
            private int _transferGridRefreshRate;
            private int _transportGridRefreshRateSeconds;
            private int _bookingGridRefreshRate;
            private int _storageCabinetAreaViewRefreshRate;
            private int _storageCabinetPriorityGridRefreshRate;

            /// <summary>
            /// Walks the rows once and assigns each recognised setting to its property. Rows with
            /// other enum values are ignored, and if two rows carry the same setting the later one
            /// wins. A property with no row keeps its default (0, false or null), and
            /// UpdateBaseModel will have no row to write it to. Assignments go through the setters,
            /// which raise PropertyChanged, though nothing has subscribed during construction.
            /// </summary>
            public SystemSettingsViewModel(SystemSettingUpdateDTO model)
            {
                _model = model;
                foreach (var setting in model.SystemSettings)
                {
                    switch (setting.SystemSetting)
                    {
                        case SystemSettingEnum.DefaultSessionMinutes:
                      
                            // Numeric settings require a non-null NumberValue. Reading .Value on a
                            // null Nullable<int> throws InvalidOperationException and aborts
                            // construction.
                            SessionPeriod = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.PagingDefaultPageSize:
                          
                            ScreenDefaultPageSize = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.GlobalStaleConnectionHours:
                       
                            WorkstationStaleConnectionHours = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.EnableMultiSiteTrolley:
                     
                            // Boolean settings likewise require a non-null BoolValue, or .Value
                            // throws InvalidOperationException.
                            EnableMultiSiteTrolley = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.EnableLongDescription:
                  
                            EnableLongDescription = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.EnableDespatchTrolleyReset:
                     
                            EnableDespatchTrolleyReset = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.TransferTrolleyIdleMinutes:
                      
                            TransferTrolleyIdleMinutes = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.MissingLabelStyle:
                      
                            // String settings take the raw Value, which may be null;
                            // CheckStringSetting later treats null and empty as different.
                            MissingLabelStyle = setting.Value;
                            break;
                        case SystemSettingEnum.EnableHeaderSearch:
                      
                            EnableHeaderSearch = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.GTINHasCheckDigit:
                     
                            GTINHasCheckDigit = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.DisableOldPackStock:
                        
                            DisableOldPackStock = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.TransferPointInstrumentCharging:
                     
                            TransferPointInstrumentCharging = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.MachineNoteBySite:
                        
                            MachineNoteBySite = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.MachineFailureNoteBySite:
                        
                            MachineFailureNoteBySite = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.EmailNotification:
                         
                            EmailNotification = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.EmailUseWebConfig:
                    
                            EmailUseWebConfig = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.EmailHost:
                      
                            // Value must be an EmailHostEnum member name or numeric string.
                            // Enum.Parse throws ArgumentNullException on null and
                            // ArgumentException on unrecognised text. UpdateBaseModel writes the
                            // name back with ToString, so a saved value parses again on the next
                            // load.
                            EmailHost = (EmailHostEnum)Enum.Parse(typeof(EmailHostEnum), setting.Value);
                            break;
                        case SystemSettingEnum.EmailUseDefaultCredentials:
                        
                            EmailUseDefaultCredentials = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.EmailUserName:
                       
                            EmailUserName = setting.Value;
                            break;
                        case SystemSettingEnum.EmailUserPassword:
                     
                            EmailUserPassword = setting.Value;
                            break;
                        case SystemSettingEnum.EmailFromName:
                      
                            EmailFromUserName = setting.Value;
                            break;
                        case SystemSettingEnum.EmailHostName:
                   
                            EmailHostName = setting.Value;
                            break;
                        case SystemSettingEnum.EmailPortNumber:
                     
                            EmailPortNumber = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.EmailEnableSSL:
                     
                            EmailEnableSSL = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.LoginEncrypted:
                     
                            LoginEncrypted = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.LoginMaximumAttempts:
                         
                            LoginMaximumAttempts = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.LoginLockedPeriod:
                       
                            LoginLockedPeriod = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.LoginPasswordReminderPeriod:
                       
                            LoginPasswordReminderPeriod = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.LoginPasswordMinimumLength:
                      
                            LoginPasswordMinimumLength = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.LoginPasswordMaximumLength:
                        
                            LoginPasswordMaximumLength = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.LoginPasswordHistory:
                         
                            LoginPasswordHistory = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.LoginPasswordMaximumAge:
                     
                            LoginPasswordMaximumAge = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.LoginPasswordRequiresOptions:
                            // One numeric row carries all four password-class flags. The helper
                            // writes the fields directly and raises their notifications itself.
                            SetLoginPasswordRequiresOptions(setting.NumberValue.Value);
                            break;
                        case SystemSettingEnum.LoginPasswordComplexityCategoryMix:
                        
                            LoginPasswordComplexityCategoryMix = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.LoginPasswordComplexityMinimumChars:
                     
                            LoginPasswordComplexityMinimumChars = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.GS1BarcodeEnabled:
                        
                            GS1BarcodeEnabled = setting.BoolValue.Value;
                            break;
                        case SystemSettingEnum.GS1Format:
                            // Unlike EmailHost, a null or empty value is skipped here, leaving
                            // GS1Format at its default enum value. On save that default is written
                            // back by name, so such a row is filled in and marked changed.
                            if (!string.IsNullOrEmpty(setting.Value))
                            {
                                GS1Format = (GS1FormatEnum)Enum.Parse(typeof(GS1FormatEnum), setting.Value);
                            }
                            break;
                        case SystemSettingEnum.BroadcastMessage:
                        
                            BroadcastMessage = setting.Value;
                            break;
                        case SystemSettingEnum.WashAreaPriorityGridRefreshRate:
                      
                            WashAreaPriorityGridRefreshRate = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.IAPPriorityGridRefreshRate:
                        
                            IAPPriorityGridRefreshRate = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.AutoclavePriorityGridRefreshRate:
                       
                            AutoclavePriorityGridRefreshRate = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.DespatchPriorityGridRefreshRate:
                       
                            DespatchPriorityGridRefreshRate = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.SLAGridRefreshRate:
                       
                            SLAGridRefreshRate = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.SLAStatusRefreshRate:
                     
                            SLAStatusRefreshRate = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.WashAreaViewRefreshRate:
                      
                            WashAreaViewRefreshRate = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.AutoclaveAreaViewRefreshRate:
                        
                            AutoclaveAreaViewRefreshRate = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.TransferGridRefreshRate:
                       
                            TransferGridRefreshRate = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.TransportGridRefreshRateSeconds:
                        
                            TransportGridRefreshRateSeconds = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.BookingGridRefreshRate:
                       
                            BookingGridRefreshRate = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.StorageCabinetAreaViewRefreshRate:
                       
                            StorageCabinetAreaViewRefreshRate = setting.NumberValue.Value;
                            break;
                        case SystemSettingEnum.StorageCabinetPriorityGridRefreshRate:
                       
                            StorageCabinetPriorityGridRefreshRate = setting.NumberValue.Value;
                            break;
                    }
                }         
            }

            /// <summary>
            /// The reverse of the constructor. For every row it hands the current field to a Check
            /// helper, which writes the value and sets IsChanged only when the two differ. An
            /// unedited row keeps whatever IsChanged it already had, since the helpers never clear
            /// it. Duplicate rows for one setting each receive the same value, and rows whose enum
            /// has no case are left untouched.
            /// </summary>
            public void UpdateBaseModel()
            {
                foreach (var setting in _model.SystemSettings)
                {
                    switch (setting.SystemSetting)
                    {
                        case SystemSettingEnum.DefaultSessionMinutes:
                            // Backing fields are read directly. A numeric row with a null
                            // NumberValue is skipped by CheckNumberSetting, so an edit to such a
                            // setting is never written.
                            CheckNumberSetting(setting, _sessionPeriod);
                            break;
                        case SystemSettingEnum.PagingDefaultPageSize:
                            CheckNumberSetting(setting, _screenDefaultPageSize);
                            break;
                        case SystemSettingEnum.GlobalStaleConnectionHours:
                            CheckNumberSetting(setting, _workstationStaleConnectionHours);
                            break;
                        case SystemSettingEnum.EnableMultiSiteTrolley:
                            CheckBoolSetting(setting, _enableMultiSiteTrolley);
                            break;
                        case SystemSettingEnum.EnableLongDescription:
                            CheckBoolSetting(setting, _enableLongDescription);
                            break;
                        case SystemSettingEnum.EnableDespatchTrolleyReset:
                            CheckBoolSetting(setting, _enableDespatchTrolleyReset);
                            break;
                        case SystemSettingEnum.TransferTrolleyIdleMinutes:
                            CheckNumberSetting(setting, _transferTrolleyIdleMinutes);
                            break;
                        case SystemSettingEnum.MissingLabelStyle:
                            CheckStringSetting(setting, _missingLabelStyle);
                            break;
                        case SystemSettingEnum.EnableHeaderSearch:
                            CheckBoolSetting(setting, _enableHeaderSearch);
                            break;
                        case SystemSettingEnum.GTINHasCheckDigit:
                            CheckBoolSetting(setting, _gTINHasCheckDigit);
                            break;
                        case SystemSettingEnum.DisableOldPackStock:
                            CheckBoolSetting(setting, _disableOldPackStock);
                            break;
                        case SystemSettingEnum.TransferPointInstrumentCharging:
                            CheckBoolSetting(setting, _transferPointInstrumentCharging);
                            break;
                        case SystemSettingEnum.MachineNoteBySite:
                            CheckBoolSetting(setting, _machineNoteBySite);
                            break;
                        case SystemSettingEnum.MachineFailureNoteBySite:
                            CheckBoolSetting(setting, _machineFailureNoteBySite);
                            break;
                        case SystemSettingEnum.EmailNotification:
                            CheckBoolSetting(setting, _emailNotification);
                            break;
                        case SystemSettingEnum.EmailUseWebConfig:
                            CheckBoolSetting(setting, _emailUseWebConfig);
                            break;
                        case SystemSettingEnum.EmailHost:
                            // Stored as the enum member name, the same form the constructor parses
                            // with Enum.Parse.
                            CheckStringSetting(setting, _emailHost.ToString());
                            break;
                        case SystemSettingEnum.EmailUseDefaultCredentials:
                            CheckBoolSetting(setting, _emailUseDefaultCredentials);
                            break;
                        case SystemSettingEnum.EmailUserName:
                            // This must run before CheckStringSetting overwrites setting.Value.
                            // ExpectPassword becomes true only when the stored user name was blank
                            // and the edited one is not. After the overwrite the condition could
                            // never hold. Nothing in this class sets ExpectPassword back to false.
                            if (string.IsNullOrWhiteSpace(setting.Value) && !string.IsNullOrWhiteSpace(_emailUserName))
                            {
                                Model.ExpectPassword = true;
                            }
                            CheckStringSetting(setting, _emailUserName);
                            break;
                        case SystemSettingEnum.EmailUserPassword:
                            CheckStringSetting(setting, _emailUserPassword);
                            break;
                        case SystemSettingEnum.EmailFromName:
                            CheckStringSetting(setting, _emailFromUserName);
                            break;
                        case SystemSettingEnum.EmailHostName:
                            CheckStringSetting(setting, _emailHostName);
                            break;
                        case SystemSettingEnum.EmailPortNumber:
                            CheckNumberSetting(setting, _emailPortNumber);
                            break;
                        case SystemSettingEnum.EmailEnableSSL:
                            CheckBoolSetting(setting, _emailEnableSSL);
                            break;
                        case SystemSettingEnum.LoginEncrypted:
                            CheckNumberSetting(setting, _loginEncrypted);
                            break;
                        case SystemSettingEnum.LoginMaximumAttempts:
                            CheckNumberSetting(setting, _loginMaximumAttempts);
                            break;
                        case SystemSettingEnum.LoginLockedPeriod:
                            CheckNumberSetting(setting, _loginLockedPeriod);
                            break;
                        case SystemSettingEnum.LoginPasswordReminderPeriod:
                            CheckNumberSetting(setting, _loginPasswordReminderPeriod);
                            break;
                        case SystemSettingEnum.LoginPasswordMinimumLength:
                            CheckNumberSetting(setting, _loginPasswordMinimumLength);
                            break;
                        case SystemSettingEnum.LoginPasswordMaximumLength:
                            CheckNumberSetting(setting, _loginPasswordMaximumLength);
                            break;
                        case SystemSettingEnum.LoginPasswordHistory:
                            CheckNumberSetting(setting, _loginPasswordHistory);
                            break;
                        case SystemSettingEnum.LoginPasswordMaximumAge:
                            CheckNumberSetting(setting, _loginPasswordMaximumAge);
                            break;
                        case SystemSettingEnum.LoginPasswordRequiresOptions:
                            // Packs the four flag fields into one number. It may also lower the
                            // minimum-characters property and rewrite its row; see the helper.
                            UpdateLoginPasswordRequiresOptions(setting);
                            break;
                        case SystemSettingEnum.LoginPasswordComplexityCategoryMix:
                            CheckNumberSetting(setting, _loginPasswordComplexityCategoryMix);
                            break;
                        case SystemSettingEnum.LoginPasswordComplexityMinimumChars:
                            CheckNumberSetting(setting, _loginPasswordComplexityMinimumChars);
                            break;
                        case SystemSettingEnum.GS1BarcodeEnabled:
                            CheckBoolSetting(setting, _gs1BarcodeEnabled);
                            break;
                        case SystemSettingEnum.GS1Format:
                            // Written by enum name. An empty stored value differs from any name,
                            // so such a row is always rewritten and flagged.
                            CheckStringSetting(setting, _gs1Format.ToString());
                            break;
                        case SystemSettingEnum.BroadcastMessage:
                            // A plain string comparison. Clearing the message to "" through
                            // ClearSelection counts as a change from a stored null as well as from
                            // any text.
                            CheckStringSetting(setting, _broadcastMessage);
                            break;
                        case SystemSettingEnum.WashAreaPriorityGridRefreshRate:
                            CheckNumberSetting(setting, _washAreaPriorityGridRefreshRate);
                            break;
                        case SystemSettingEnum.IAPPriorityGridRefreshRate:
                            CheckNumberSetting(setting, _iapPriorityGridRefreshRate);
                            break;
                        case SystemSettingEnum.AutoclavePriorityGridRefreshRate:
                            CheckNumberSetting(setting, _autoclavePriorityGridRefreshRate);
                            break;
                        case SystemSettingEnum.DespatchPriorityGridRefreshRate:
                            CheckNumberSetting(setting, _despatchPriorityGridRefreshRate);
                            break;
                        case SystemSettingEnum.SLAGridRefreshRate:
                            CheckNumberSetting(setting, _slaGridRefreshRate);
                            break;
                        case SystemSettingEnum.SLAStatusRefreshRate:
                            CheckNumberSetting(setting, _slaStatusRefreshRate);
                            break;
                        case SystemSettingEnum.WashAreaViewRefreshRate:
                            CheckNumberSetting(setting, _washAreaViewRefreshRate);
                            break;
                        case SystemSettingEnum.AutoclaveAreaViewRefreshRate:
                            CheckNumberSetting(setting, _autoclaveAreaViewRefreshRate);
                            break;
                        case SystemSettingEnum.TransferGridRefreshRate:
                            CheckNumberSetting(setting, _transferGridRefreshRate);
                            break;
                        case SystemSettingEnum.TransportGridRefreshRateSeconds:
                            CheckNumberSetting(setting, _transportGridRefreshRateSeconds);
                            break;
                        case SystemSettingEnum.BookingGridRefreshRate:
                            CheckNumberSetting(setting, _bookingGridRefreshRate);
                            break;
                        case SystemSettingEnum.StorageCabinetAreaViewRefreshRate:
                            CheckNumberSetting(setting, _storageCabinetAreaViewRefreshRate);
                            break;
                        case SystemSettingEnum.StorageCabinetPriorityGridRefreshRate:
                            CheckNumberSetting(setting, _storageCabinetPriorityGridRefreshRate);
                            break;
                    }
                }
            }

            /// <summary>
            /// The setters below share one pattern: compare, store, and raise PropertyChanged only
            /// on a real change. None of them touches the rows.
            /// </summary>
            public int SessionPeriod
            {
                get { return _sessionPeriod; }
                set
                {
                    if (_sessionPeriod != value)
                    {
                        _sessionPeriod = value;
                        RaisePropertyChanged(() => SessionPeriod);
                    }
                }
            }

            public int ScreenDefaultPageSize
            {
                get { return _screenDefaultPageSize; }
                set
                {
                    if (_screenDefaultPageSize != value)
                    {
                        _screenDefaultPageSize = value;
                        RaisePropertyChanged(() => ScreenDefaultPageSize);
                    }
                }
            }

            public int WorkstationStaleConnectionHours
            {
                get { return _workstationStaleConnectionHours; }
                set
                {
                    if (_workstationStaleConnectionHours != value)
                    {
                        _workstationStaleConnectionHours = value;
                        RaisePropertyChanged(() => WorkstationStaleConnectionHours);
                    }
                }
            }
            public bool EnableMultiSiteTrolley
            {
                get { return _enableMultiSiteTrolley; }
                set
                {
                    if (_enableMultiSiteTrolley != value)
                    {
                        _enableMultiSiteTrolley = value;
                        RaisePropertyChanged(() => EnableMultiSiteTrolley);
                    }
                }
            }

            public bool EnableLongDescription
            {
                get { return _enableLongDescription; }
                set
                {
                    if (_enableLongDescription != value)
                    {
                        _enableLongDescription = value;
                        RaisePropertyChanged(() => EnableLongDescription);
                    }
                }
            }
            public bool EnableDespatchTrolleyReset
            {
                get { return _enableDespatchTrolleyReset; }
                set
                {
                    if (_enableDespatchTrolleyReset != value)
                    {
                        _enableDespatchTrolleyReset = value;
                        RaisePropertyChanged(() => EnableDespatchTrolleyReset);
                    }
                }
            }

            public int TransferTrolleyIdleMinutes
            {
                get { return _transferTrolleyIdleMinutes; }
                set
                {
                    if (_transferTrolleyIdleMinutes != value)
                    {
                        _transferTrolleyIdleMinutes = value;
                        RaisePropertyChanged(() => TransferTrolleyIdleMinutes);
                    }
                }
            }

            /// <summary>
            /// String inequality compares contents, so assigning an equal string raises nothing.
            /// </summary>
            public string MissingLabelStyle
            {
                get { return _missingLabelStyle; }
                set
                {
                    if (_missingLabelStyle != value)
                    {
                        _missingLabelStyle = value;
                        RaisePropertyChanged(() => MissingLabelStyle);
                    }
                }
            }

            public bool EnableHeaderSearch
            {
                get { return _enableHeaderSearch; }
                set
                {
                    if (_enableHeaderSearch != value)
                    {
                        _enableHeaderSearch = value;
                        RaisePropertyChanged(() => EnableHeaderSearch);
                    }
                }
            }

            public bool GTINHasCheckDigit
            {
                get { return _gTINHasCheckDigit; }
                set
                {
                    if (_gTINHasCheckDigit != value)
                    {
                        _gTINHasCheckDigit = value;
                        RaisePropertyChanged(() => GTINHasCheckDigit);
                    }
                }
            }

            public bool DisableOldPackStock
            {
                get { return _disableOldPackStock; }
                set
                {
                    if (_disableOldPackStock != value)
                    {
                        _disableOldPackStock = value;
                        RaisePropertyChanged(() => DisableOldPackStock);
                    }
                }
            }

            public bool TransferPointInstrumentCharging
            {
                get { return _transferPointInstrumentCharging; }
                set
                {
                    if (_transferPointInstrumentCharging != value)
                    {
                        _transferPointInstrumentCharging = value;
                        RaisePropertyChanged(() => TransferPointInstrumentCharging);
                    }
                }
            }

            public bool MachineNoteBySite
            {
                get { return _machineNoteBySite; }
                set
                {
                    if (_machineNoteBySite != value)
                    {
                        _machineNoteBySite = value;
                        RaisePropertyChanged(() => MachineNoteBySite);
                    }
                }
            }

            public bool MachineFailureNoteBySite
            {
                get { return _machineFailureNoteBySite; }
                set
                {
                    if (_machineFailureNoteBySite != value)
                    {
                        _machineFailureNoteBySite = value;
                        RaisePropertyChanged(() => MachineFailureNoteBySite);
                    }
                }
            }

            /// <summary>
            /// Also raises IsSendGrid and IsLocalHost, because both are computed from _emailHost
            /// and have no setters of their own to notify.
            /// </summary>
            public EmailHostEnum EmailHost
            {
                get { return _emailHost; }
                set
                {
                    if (_emailHost != value)
                    {
                        _emailHost = value;
                        RaisePropertyChanged(() => EmailHost);
                        RaisePropertyChanged(() => IsSendGrid);
                        RaisePropertyChanged(() => IsLocalHost);
                    }
                }
            }

            /// <summary>
            /// True only for SendGrid, while IsLocalHost is true only for LocalHost. For a value
            /// that is neither, both are false.
            /// </summary>
            public bool IsSendGrid
            {
                get { return _emailHost == EmailHostEnum.SendGrid; }
            }

            public bool IsLocalHost
            {
                get { return _emailHost == EmailHostEnum.LocalHost; }
            }

            public string EmailUserName
            {
                get { return _emailUserName; }
                set
                {
                    if (_emailUserName != value)
                    {
                        _emailUserName = value;
                        RaisePropertyChanged(() => EmailUserName);
                    }
                }
            }

            /// <summary>
            /// Kept as plain text. UpdateBaseModel writes it to the row only when it differs from
            /// the stored Value.
            /// </summary>
            public string EmailUserPassword
            {
                get { return _emailUserPassword; }
                set
                {
                    if (_emailUserPassword != value)
                    {
                        _emailUserPassword = value;
                        RaisePropertyChanged(() => EmailUserPassword);
                    }
                }
            }

            public string ConfirmPassword
            {
                get { return _confirmPassword; }
                set
                {
                    if (_confirmPassword != value)
                    {
                        _confirmPassword = value;
                        RaisePropertyChanged(() => ConfirmPassword);
                    }
                }
            }

            public bool EmailEnableSSL
            {
                get { return _emailEnableSSL; }
                set
                {
                    if (_emailEnableSSL != value)
                    {
                        _emailEnableSSL = value;
                        RaisePropertyChanged(() => EmailEnableSSL);
                    }
                }
            }

            public bool EmailNotification
            {
                get { return _emailNotification; }
                set
                {
                    if (_emailNotification != value)
                    {
                        _emailNotification = value;
                        RaisePropertyChanged(() => EmailNotification);
                    }
                }
            }

            public string EmailFromUserName
            {
                get { return _emailFromUserName; }
                set
                {
                    if (_emailFromUserName != value)
                    {
                        _emailFromUserName = value;
                        RaisePropertyChanged(() => EmailFromUserName);
                    }
                }
            }
            public int EmailPortNumber
            {
                get { return _emailPortNumber; }
                set
                {
                    if (_emailPortNumber != value)
                    {
                        _emailPortNumber = value;
                        RaisePropertyChanged(() => EmailPortNumber);
                    }
                }
            }

            public bool EmailUseDefaultCredentials
            {
                get { return _emailUseDefaultCredentials; }
                set
                {
                    if (_emailUseDefaultCredentials != value)
                    {
                        _emailUseDefaultCredentials = value;
                        RaisePropertyChanged(() => EmailUseDefaultCredentials);
                    }
                }
            }

            public bool EmailUseWebConfig
            {
                get { return _emailUseWebConfig; }
                set
                {
                    if (_emailUseWebConfig != value)
                    {
                        _emailUseWebConfig = value;
                        RaisePropertyChanged(() => EmailUseWebConfig);
                    }
                }
            }

            public string EmailHostName
            {
                get { return _emailHostName; }
                set
                {
                    if (_emailHostName != value)
                    {
                        _emailHostName = value;
                        RaisePropertyChanged(() => EmailHostName);
                    }
                }
            }

            /// <summary>
            /// Loaded from and saved to a numeric row like the other login limits; this class
            /// applies no range check to it.
            /// </summary>
            public int LoginEncrypted
            {
                get { return _loginEncrypted; }
                set
                {
                    if (_loginEncrypted != value)
                    {
                        _loginEncrypted = value;
                        RaisePropertyChanged(() => LoginEncrypted);
                    }
                }
            }

            public int LoginMaximumAttempts
            {
                get { return _loginMaximumAttempts; }
                set
                {
                    if (_loginMaximumAttempts != value)
                    {
                        _loginMaximumAttempts = value;
                        RaisePropertyChanged(() => LoginMaximumAttempts);
                    }
                }
            }

            public int LoginLockedPeriod
            {
                get { return _loginLockedPeriod; }
                set
                {
                    if (_loginLockedPeriod != value)
                    {
                        _loginLockedPeriod = value;
                        RaisePropertyChanged(() => LoginLockedPeriod);
                    }
                }
            }

            public int LoginPasswordReminderPeriod
            {
                get { return _loginPasswordReminderPeriod; }
                set
                {
                    if (_loginPasswordReminderPeriod != value)
                    {
                        _loginPasswordReminderPeriod = value;
                        RaisePropertyChanged(() => LoginPasswordReminderPeriod);
                    }
                }
            }

            public int LoginPasswordMinimumLength
            {
                get { return _loginPasswordMinimumLength; }
                set
                {
                    if (_loginPasswordMinimumLength != value)
                    {
                        _loginPasswordMinimumLength = value;
                        RaisePropertyChanged(() => LoginPasswordMinimumLength);
                    }
                }
            }

            public int LoginPasswordMaximumLength
            {
                get { return _loginPasswordMaximumLength; }
                set
                {
                    if (_loginPasswordMaximumLength != value)
                    {
                        _loginPasswordMaximumLength = value;
                        RaisePropertyChanged(() => LoginPasswordMaximumLength);
                    }
                }
            }

            public int LoginPasswordHistory
            {
                get { return _loginPasswordHistory; }
                set
                {
                    if (_loginPasswordHistory != value)
                    {
                        _loginPasswordHistory = value;
                        RaisePropertyChanged(() => LoginPasswordHistory);
                    }
                }
            }

            public int LoginPasswordMaximumAge
            {
                get { return _loginPasswordMaximumAge; }
                set
                {
                    if (_loginPasswordMaximumAge != value)
                    {
                        _loginPasswordMaximumAge = value;
                        RaisePropertyChanged(() => LoginPasswordMaximumAge);
                    }
                }
            }

            /// <summary>
            /// Lowered automatically by UpdateLoginPasswordRequiresOptions when it exceeds the
            /// number of selected password classes.
            /// </summary>
            public int LoginPasswordComplexityCategoryMix
            {
                get { return _loginPasswordComplexityCategoryMix; }
                set
                {
                    if (_loginPasswordComplexityCategoryMix != value)
                    {
                        _loginPasswordComplexityCategoryMix = value;
                        RaisePropertyChanged(() => LoginPasswordComplexityCategoryMix);
                    }
                }
            }

            public int LoginPasswordComplexityMinimumChars
            {
                get { return _loginPasswordComplexityMinimumChars; }
                set
                {
                    if (_loginPasswordComplexityMinimumChars != value)
                    {
                        _loginPasswordComplexityMinimumChars = value;
                        RaisePropertyChanged(() => LoginPasswordComplexityMinimumChars);
                    }
                }
            }

            /// <summary>
            /// Each of the four requires setters also raises LoginPasswordRequiresCount, because
            /// the count is computed from all four fields.
            /// </summary>
            public bool LoginPasswordRequiresUppercase
            {
                get { return _loginPasswordRequiresUppercase; }
                set
                {
                    if (_loginPasswordRequiresUppercase != value)
                    {
                        _loginPasswordRequiresUppercase = value;
                        RaisePropertyChanged(() => LoginPasswordRequiresUppercase);
                        RaisePropertyChanged(() => LoginPasswordRequiresCount);
                    }
                }
            }

            public bool LoginPasswordRequiresLowercase
            {
                get { return _loginPasswordRequiresLowercase; }
                set
                {
                    if (_loginPasswordRequiresLowercase != value)
                    {
                        _loginPasswordRequiresLowercase = value;
                        RaisePropertyChanged(() => LoginPasswordRequiresLowercase);
                        RaisePropertyChanged(() => LoginPasswordRequiresCount);
                    }
                }
            }

            public bool LoginPasswordRequiresNumber
            {
                get { return _loginPasswordRequiresNumber; }
                set
                {
                    if (_loginPasswordRequiresNumber != value)
                    {
                        _loginPasswordRequiresNumber = value;
                        RaisePropertyChanged(() => LoginPasswordRequiresNumber);
                        RaisePropertyChanged(() => LoginPasswordRequiresCount);
                    }
                }
            }

            public bool LoginPasswordRequiresSpecial
            {
                get { return _loginPasswordRequiresSpecial; }
                set
                {
                    if (_loginPasswordRequiresSpecial != value)
                    {
                        _loginPasswordRequiresSpecial = value;
                        RaisePropertyChanged(() => LoginPasswordRequiresSpecial);
                        RaisePropertyChanged(() => LoginPasswordRequiresCount);
                    }
                }
            }

            /// <summary>
            /// Counts the selected password classes, from 1 to 4; for example, uppercase and
            /// special give 2. If none is selected, the getter turns LoginPasswordRequiresLowercase
            /// on through its setter and returns 1, so at least one class stays selected. That
            /// setter in turn raises PropertyChanged for the count again.
            /// </summary>
            public int LoginPasswordRequiresCount
            {
                get
                {
                    int c = 0;
                    if (LoginPasswordRequiresUppercase)
                    {
                        c++;
                    }

                    if (LoginPasswordRequiresLowercase)
                    {
                        c++;
                    }

                    if (LoginPasswordRequiresNumber)
                    {
                        c++;
                    }

                    if (LoginPasswordRequiresSpecial)
                    {
                        c++;
                    }

                    if (c == 0)
                    {
                        LoginPasswordRequiresLowercase = true;
                        c = 1;
                    }

                    return c;
                }
            }


            /// <summary>
            /// Boolean row; saved as "True" or "False" text together with BoolValue by
            /// CheckBoolSetting.
            /// </summary>
            public bool GS1BarcodeEnabled
            {
                get { return _gs1BarcodeEnabled; }
                set
                {
                    if (_gs1BarcodeEnabled != value)
                    {
                        _gs1BarcodeEnabled = value;
                        RaisePropertyChanged(() => GS1BarcodeEnabled);
                    }
                }
            }

            /// <summary>
            /// Saved by name via ToString in UpdateBaseModel; loaded with Enum.Parse only when the
            /// stored text is non-empty.
            /// </summary>
            public GS1FormatEnum GS1Format
            {
                get { return _gs1Format; }
                set
                {
                    if (_gs1Format != value)
                    {
                        _gs1Format = value;
                        RaisePropertyChanged(() => GS1Format);
                    }
                }
            }

            /// <summary>
            /// ClearSelection sets this to an empty string rather than null.
            /// </summary>
            public string BroadcastMessage
            {
                get { return _broadcastMessage; }
                set
                {
                    if (_broadcastMessage != value)
                    {
                        _broadcastMessage = value;
                        RaisePropertyChanged(() => BroadcastMessage);
                    }
                }
            }
            /// <summary>
            /// Refresh-rate properties map one numeric row each. Values are stored and compared
            /// exactly as loaded, with no range check in this class.
            /// </summary>
            public int WashAreaPriorityGridRefreshRate
            {
                get { return _washAreaPriorityGridRefreshRate; }
                set
                {
                    if (_washAreaPriorityGridRefreshRate != value)
                    {
                        _washAreaPriorityGridRefreshRate = value;
                        RaisePropertyChanged(() => WashAreaPriorityGridRefreshRate);
                    }
                }
            }
            public int IAPPriorityGridRefreshRate
            {
                get { return _iapPriorityGridRefreshRate; }
                set
                {
                    if (_iapPriorityGridRefreshRate != value)
                    {
                        _iapPriorityGridRefreshRate = value;
                        RaisePropertyChanged(() => IAPPriorityGridRefreshRate);
                    }
                }
            }
            public int AutoclavePriorityGridRefreshRate
            {
                get { return _autoclavePriorityGridRefreshRate; }
                set
                {
                    if (_autoclavePriorityGridRefreshRate != value)
                    {
                        _autoclavePriorityGridRefreshRate = value;
                        RaisePropertyChanged(() => AutoclavePriorityGridRefreshRate);
                    }
                }
            }
            public int DespatchPriorityGridRefreshRate
            {
                get { return _despatchPriorityGridRefreshRate; }
                set
                {
                    if (_despatchPriorityGridRefreshRate != value)
                    {
                        _despatchPriorityGridRefreshRate = value;
                        RaisePropertyChanged(() => DespatchPriorityGridRefreshRate);
                    }
                }
            }
            public int SLAGridRefreshRate
            {
                get { return _slaGridRefreshRate; }
                set
                {
                    if (_slaGridRefreshRate != value)
                    {
                        _slaGridRefreshRate = value;
                        RaisePropertyChanged(() => SLAGridRefreshRate);
                    }
                }
            }
            public int SLAStatusRefreshRate
            {
                get { return _slaStatusRefreshRate; }
                set
                {
                    if (_slaStatusRefreshRate != value)
                    {
                        _slaStatusRefreshRate = value;
                        RaisePropertyChanged(() => SLAStatusRefreshRate);
                    }
                }
            }
            public int WashAreaViewRefreshRate
            {
                get { return _washAreaViewRefreshRate; }
                set
                {
                    if (_washAreaViewRefreshRate != value)
                    {
                        _washAreaViewRefreshRate = value;
                        RaisePropertyChanged(() => WashAreaViewRefreshRate);
                    }
                }
            }
            public int AutoclaveAreaViewRefreshRate
            {
                get { return _autoclaveAreaViewRefreshRate; }
                set
                {
                    if (_autoclaveAreaViewRefreshRate != value)
                    {
                        _autoclaveAreaViewRefreshRate = value;
                        RaisePropertyChanged(() => AutoclaveAreaViewRefreshRate);
                    }
                }
            }
            public int TransferGridRefreshRate
            {
                get { return _transferGridRefreshRate; }
                set
                {
                    if (_transferGridRefreshRate != value)
                    {
                        _transferGridRefreshRate = value;
                        RaisePropertyChanged(() => TransferGridRefreshRate);
                    }
                }
            }
            /// <summary>
            /// The only refresh rate whose setting name includes its unit; it follows the same load
            /// and save path as the others.
            /// </summary>
            public int TransportGridRefreshRateSeconds
            {
                get { return _transportGridRefreshRateSeconds; }
                set
                {
                    if (_transportGridRefreshRateSeconds != value)
                    {
                        _transportGridRefreshRateSeconds = value;
                        RaisePropertyChanged(() => TransportGridRefreshRateSeconds);
                    }
                }
            }
            public int BookingGridRefreshRate
            {
                get { return _bookingGridRefreshRate; }
                set
                {
                    if (_bookingGridRefreshRate != value)
                    {
                        _bookingGridRefreshRate = value;
                        RaisePropertyChanged(() => BookingGridRefreshRate);
                    }
                }
            }
            public int StorageCabinetAreaViewRefreshRate
            {
                get { return _storageCabinetAreaViewRefreshRate; }
                set
                {
                    if (_storageCabinetAreaViewRefreshRate != value)
                    {
                        _storageCabinetAreaViewRefreshRate = value;
                        RaisePropertyChanged(() => StorageCabinetAreaViewRefreshRate);
                    }
                }
            }
            public int StorageCabinetPriorityGridRefreshRate
            {
                get { return _storageCabinetPriorityGridRefreshRate; }
                set
                {
                    if (_storageCabinetPriorityGridRefreshRate != value)
                    {
                        _storageCabinetPriorityGridRefreshRate = value;
                        RaisePropertyChanged(() => StorageCabinetPriorityGridRefreshRate);
                    }
                }
            }

            /// <summary>
            /// Unpacks the bitmask read from the LoginPasswordRequiresOptions row. All four fields
            /// are reset first so an earlier call leaves nothing behind. Each flag that
            /// EnumGetFlagsUtil.GetFlags yields then turns on its field and is counted. Yielded
            /// flags that match none of the four cases are ignored.
            /// </summary>
            private void SetLoginPasswordRequiresOptions(int number)
            {
                _loginPasswordRequiresLowercase = false;
                _loginPasswordRequiresUppercase = false;
                _loginPasswordRequiresNumber = false;
                _loginPasswordRequiresSpecial = false;

                int c = 0;

                // The integer is cast to PasswordClassTypeEnum without checking, so bits outside
                // the known members pass straight to GetFlags.
                foreach (PasswordClassTypeEnum v in EnumGetFlagsUtil.GetFlags<PasswordClassTypeEnum>(((PasswordClassTypeEnum)number)))
                {
                    switch (v)
                    {
                        case PasswordClassTypeEnum.LowercaseCharacters:
                            _loginPasswordRequiresLowercase = true;
                            c++;
                            break;
                        case PasswordClassTypeEnum.UppercaseCharacters:
                            _loginPasswordRequiresUppercase = true;
                            c++;
                            break;
                        case PasswordClassTypeEnum.Numbers:
                            _loginPasswordRequiresNumber = true;
                            c++;
                            break;
                        case PasswordClassTypeEnum.SpecialCharacters:
                            _loginPasswordRequiresSpecial = true;
                            c++;
                            break;
                        default:
                            break;
                    }
                }

                // When the number contains none of the four flags, lowercase is forced on so at
                // least one class is required, matching the rule in LoginPasswordRequiresCount.
                if (c == 0)
                {
                    _loginPasswordRequiresLowercase = true;
                }

                // The fields were written directly, bypassing the setters, so every dependent
                // notification, including the count, is raised here.
                RaisePropertyChanged(() => LoginPasswordRequiresUppercase);
                RaisePropertyChanged(() => LoginPasswordRequiresLowercase);
                RaisePropertyChanged(() => LoginPasswordRequiresNumber);
                RaisePropertyChanged(() => LoginPasswordRequiresSpecial);

                RaisePropertyChanged(() => LoginPasswordRequiresCount);
            }

            /// <summary>
            /// Packs the flags as lowercase 1, uppercase 2, number 4 and special 8, and counts how
            /// many are set. Example: uppercase and number give c = 6 and complexity = 2. The row
            /// is rewritten and flagged only when its NumberValue is non-null and differs from c.
            /// </summary>
            private void UpdateLoginPasswordRequiresOptions(SystemSettingEditDTO setting)
            {
                int c = 0;

                int complexity = 0;
                if (LoginPasswordRequiresUppercase)
                {
                    c += 2;
                    complexity++;
                }
                if (LoginPasswordRequiresLowercase)
                {
                    c += 1;
                    complexity++;
                }
                if (LoginPasswordRequiresNumber)
                {
                    c += 4;
                    complexity++;
                }
                if (LoginPasswordRequiresSpecial)
                {
                    c += 8;
                    complexity++;
                }

                // Same null rule as CheckNumberSetting: a row without a NumberValue is never
                // updated.
                if (setting.NumberValue != null)
                {
                    if (setting.NumberValue.Value != c)
                    {
                        setting.Value = c.ToString();
                        setting.NumberValue = c;
                        setting.IsChanged = true;
                    }
                }

                // Keeps the minimum number of required character classes no higher than the number
                // selected. With the minimum at 3 and complexity 2, the property becomes 2 and the
                // LoginPasswordComplexityMinimumChars row is set to "2" and flagged directly. If
                // that row comes earlier in the loop, this overwrites it; if later,
                // CheckNumberSetting finds it already equal.
                if (complexity < LoginPasswordComplexityMinimumChars)
                {
                    LoginPasswordComplexityMinimumChars = complexity;

                    // First throws InvalidOperationException if the model has no
                    // LoginPasswordComplexityMinimumChars row, so such a row must exist whenever
                    // the minimum needs lowering.
                    var s = _model.SystemSettings.First(x => x.SystemSetting == SystemSettingEnum.LoginPasswordComplexityMinimumChars);
                    s.Value = complexity.ToString();
                    s.NumberValue = complexity;
                    s.IsChanged = true;
                }
            }

            /// <summary>
            /// Null and "" count as different, so either direction flags the row. Only Value is
            /// written, since string rows carry no typed field.
            /// </summary>
            private void CheckStringSetting(SystemSettingEditDTO setting, string value)
            {
                if (setting.Value != value)
                {
                    setting.Value = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Rows with a null NumberValue are left alone, so an edited value is never written
            /// into them. Otherwise the text Value and NumberValue are updated together so they
            /// stay in step, and the row is flagged.
            /// </summary>
            private void CheckNumberSetting(SystemSettingEditDTO setting, int value)
            {
                if (setting.NumberValue != null)
                {
                    if (setting.NumberValue.Value != value)
                    {
                        setting.Value = value.ToString();
                        setting.NumberValue = value;
                        setting.IsChanged = true;
                    }
                }
            }

            /// <summary>
            /// The same rule for BoolValue rows. The text form written to Value is bool.ToString(),
            /// "True" or "False".
            /// </summary>
            private void CheckBoolSetting(SystemSettingEditDTO setting, bool value)
            {
                if (setting.BoolValue != null)
                {
                    if (setting.BoolValue.Value != value)
                    {
                        setting.Value = value.ToString();
                        setting.BoolValue = value;
                        setting.IsChanged = true;
                    }
                }
            }

            /// <summary>
            /// The same rule for DateValue rows. Value receives DateTime.ToString(), whose text
            /// depends on the current culture.
            /// </summary>
            private void CheckDateSetting(SystemSettingEditDTO setting, DateTime value)
            {
                if (setting.DateValue != null)
                {
                    if (setting.DateValue.Value != value)
                    {
                        setting.Value = value.ToString();
                        setting.DateValue = value;
                        setting.IsChanged = true;
                    }
                }
           }

            /// <summary>
            /// Exposes the wrapped DTO itself, not a copy; DispatchSaveRequest sends this instance.
            /// </summary>
            public SystemSettingUpdateDTO Model
            {
                get { return _model; }
            }

            /// <summary>
            /// Two wrappers are equal when their DTOs share an Id; null or another type gives
            /// false. Both sides must hold a non-null model.
            /// </summary>
            public override bool Equals(object obj)
            {
                var item = obj as SystemSettingsViewModel;

                return item != null && _model.Id.Equals(item._model.Id);
            }

            /// <summary>
            /// Hashes the same Id that Equals compares, so equal wrappers hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }
        }

        #endregion
    }
}

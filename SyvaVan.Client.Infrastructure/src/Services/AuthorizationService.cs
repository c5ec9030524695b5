/*
 * Keeps the client's session state in one shared instance and announces each change through the
 * event aggregator. A login is kept by OnLoggedIn, or by OnAttemptLogIn without logging in, and is
 * dropped by OnSwitchUser; most getters read the kept login and fall back to an empty or default
 * value without one. An operator scan is a round trip: RaiseOperatorScanRequest or
 * RaiseTheatreOperatorScanRequest stores the requirements and publishes a request event, and the
 * handler must answer with OnOperatorScanned, OnTheatreOperatorScanned or OnOperatorScanCancelled,
 * which take the stored requirements and call their callback. Busy state is a counter, so nested
 * begin and end calls must pair up.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Configuration;
    using System.Deployment.Application;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using Microsoft.Practices.Prism.Events;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// The login session of the client: the accepted login (with its modules and licence), the
    /// operator scanned for the current process, the active module and the busy state. Shared by
    /// every part that imports it.
    /// </summary>
    [Export(typeof(IAuthorizationService))]
    public sealed class AuthorizationService : IAuthorizationService
    {
        /// <summary>
        /// The only channel for state changes; it is set once by the importing constructor.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Holds the login from OnLoggedIn or OnAttemptLogIn, so it can be set while the client is
        /// logged out.
        /// </summary>
        private LoginModulesDTO _login;
        /// <summary>
        /// Kept apart from _login because an attempted login sets _login but must not count as
        /// logged in.
        /// </summary>
        private bool _isLoggedIn;

        /// <summary>
        /// The operator accepted by the last successful scan; null means no operator is scanned.
        /// </summary>
        private OperatorPermissionsDTO _operator;
        /// <summary>
        /// Worked out when the scan is accepted; the normal and the theatre scan derive it
        /// differently.
        /// </summary>
        private string _theatreUsername;
        /// <summary>
        /// Only one request waits at a time: a later request replaces it, so a scan answers only
        /// the latest request's callback.
        /// </summary>
        private OperatorRequirements _pendingRequirements;

        /// <summary>
        /// Null means no module is open.
        /// </summary>
        private ModuleEnum? _activeModule;

        /// <summary>
        /// Depth of nested busy processes; OnBusyProcessEnd keeps it from going below zero.
        /// </summary>
        private int _busyCount;
        private string _busyMessage;

        /// <summary>
        /// Set once and never reset, so OnExitApplication does its work at most once per instance.
        /// </summary>
        private bool _isExiting;

        [ImportingConstructor]
        public AuthorizationService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        #region Login

        public Guid LoginId
        {
            // Reads _login directly, so after OnAttemptLogIn it returns the attempted login's Id
            // although IsLoggedIn is false.
            get { return _login != null ? _login.Id : Guid.Empty; }
        }

        /// <summary>
        /// True only after OnLoggedIn; an attempted login (OnAttemptLogIn) is not a login.
        /// </summary>
        public bool IsLoggedIn
        {
            get { return _isLoggedIn && _login != null; }
        }

        /// <summary>
        /// Keeps the login accepted by the server and copies its workstation settings, then
        /// publishes LoggedInEvent.
        /// </summary>
        public void OnLoggedIn(LoginModulesDTO login)
        {
            _login = login;
            // OnLoggedIn(null) clears the login and leaves the client logged out, yet
            // LoggedInEvent is still published, with null.
            _isLoggedIn = login != null;

            // With a null login the workstation and cache settings of the previous login stay in
            // place.
            if (login != null)
            {
                WorkstationMainLabel = login.WorkstationMainLabel;
                WorkstationSecondaryLabel = login.WorkstationSecondaryLabel;
                WorkstationReportWidth = login.WorkstationReportWidth;
                WorkstationReportHeight = login.WorkstationReportHeight;
                WorkstationIsTouchScreen = login.WorkstationIsTouchScreen;
                WorkstationHospitalId = login.WorkstationHospitalId;
                WorkstationTransferPointId = login.WorkstationTransferPointId;
                WorkstationTransferPointName = login.WorkstationTransferPointName;
                WorkstationTheatreGroupId = login.WorkstationTheatreGroupId;
                WorkstationTheatreReportGroupId = login.WorkstationTheatreReportGroupId;
                WorkstationAllowIAPOnScreenChecklist = login.WorkstationAllowIAPOnScreenChecklist;
                LogisticsWorkstationTransferPointOnRoute = login.LogisticsWorkstationTransferPointOnRoute;
                StockAreaLocationId = login.StockAreaLocationId;
                StockAreaLocation = login.StockAreaLocation;
                CacheSettingVersion = login.CacheSettingVersion;
                CacheLookupVersion = login.CacheLookupVersion;
                HasSetCheckingFunction = login.HasSetCheckingFunction;
                HasImplantFunction = login.HasImplantFunction;
                HasMachineProgramFunction = login.HasMachineProgramFunction;
            }

            // Published after the fields are set, so handlers that read this service see the new
            // login.
            _eventAggregator.GetEvent<LoggedInEvent>().Publish(login);
        }

        /// <summary>
        /// Keeps a login the server did not accept (an expired password, for example) so that the
        /// change of password can act on that user; the client stays logged out.
        /// </summary>
        public void OnAttemptLogIn(LoginModulesDTO login)
        {
            // Getters that test only _login (LoginUsername, LoginFullName, LoginId and the like)
            // now return the attempted login's values, while LoginHasModule and IsLoggedIn stay
            // false.
            _login = login;
            _isLoggedIn = false;
        }

        public string LoginFullName
        {
            // Falls back to an empty string, whereas LoginUsername falls back to null.
            get { return _login != null ? _login.FullName : string.Empty; }
        }

        public string LoginUsername
        {
            get { return _login != null ? _login.Username : null; }
        }

        /// <summary>
        /// Ends the session of the current user without closing the application: the module and
        /// operator are dropped, the shell unloads the modules and the login popup is shown again.
        /// </summary>
        public void OnSwitchUser()
        {
            // State is cleared before the events go out, so their handlers already see a
            // logged-out session; the copied workstation settings are not cleared.
            ClearOperator();
            _pendingRequirements = null;
            _activeModule = null;
            IsSessionUser = false;
            _login = null;
            _isLoggedIn = false;

            // The modules are unloaded before the login popup is asked for.
            _eventAggregator.GetEvent<ModuleUnloadedEvent>().Publish(null);
            _eventAggregator.GetEvent<LogInRequiredEvent>().Publish(null);
        }

        /// <summary>
        /// True when the logged-in user may use the module: the module must be licenced
        /// (LicencedModules of the login) and enabled for the login.
        /// </summary>
        public bool LoginHasModule(ModuleEnum module)
        {
            // Example: a module that is enabled for the login but missing from LicencedModules
            // gives false here.
            if (!IsLoggedIn || !IsModuleLicenced(module))
            {
                return false;
            }

            // Matches on ReferenceCode and requires IsActive; a login without a Modules list gives
            // false for every module.
            return _login.Modules != null && _login.Modules.Any(m => m.ReferenceCode == module && m.IsActive);
        }

        public bool HasCaldaLiaAdminRights
        {
            // These flags pass the matching login flag through and are false without a login; like
            // the getters below they read an attempted login too.
            get { return _login != null && _login.HasHealthEdgeAdminRights; }
        }

        public bool HasCaldaLiaSysAdminRights
        {
            get { return _login != null && _login.HasHealthEdgeSysAdminRights; }
        }

        public bool HasCaldaLiaSiteAdminRights
        {
            get { return _login != null && _login.HasHealthEdgeSiteAdminRights; }
        }

        public bool LoginAllowMultiSiteSwitch
        {
            get { return _login != null && _login.LoginAllowMultiSiteSwitch; }
        }

        public bool CollectNavigationInformation
        {
            get { return _login != null && _login.CollectNavigationInformation; }
        }

        public Guid DefaultSiteLocationId
        {
            // Each of these getters passes the login's value through, with Guid.Empty, an empty
            // string, false or null when no login is kept.
            get { return _login != null ? _login.DefaultSiteLocationId : Guid.Empty; }
        }

        public string DefaultSiteLocation
        {
            get { return _login != null ? _login.DefaultSiteLocation : string.Empty; }
        }

        public string DefaultSiteLocationUnitAcronym
        {
            get { return _login != null ? _login.DefaultSiteLocationUnitAcronym : string.Empty; }
        }

        public string DefaultSiteLocationAddress
        {
            get { return _login != null ? _login.DefaultSiteLocationAddress : string.Empty; }
        }

        public Guid? LoginHospitalId
        {
            get { return _login != null ? _login.LoginHospitalId : null; }
        }

        public string LoginHospital
        {
            get { return _login != null ? _login.LoginHospital : string.Empty; }
        }

        public bool IsFilterRestrictedToDefaultSite
        {
            get { return _login != null && _login.IsFilterRestrictedToDefaultSite; }
        }

        public WashAreaModeEnum? WashAreaMode
        {
            get { return _login != null ? _login.WashAreaMode : null; }
        }

        public AutoclaveAreaModeEnum? AutoclaveAreaMode
        {
            get { return _login != null ? _login.AutoclaveAreaMode : null; }
        }

        public bool IsMultiSite
        {
            get { return _login != null && _login.IsMultiSite; }
        }

        public bool HasTriggeredEvent
        {
            get { return _login != null && _login.HasTriggeredEvent; }
        }

        public bool IsCloudHosted
        {
            get { return _login != null && _login.IsCloudHosted; }
        }

        public bool HasChecklistExtractService
        {
            get { return _login != null && _login.HasChecklistExtractService; }
        }

        public bool HasLegacyReports
        {
            get { return _login != null && _login.HasLegacyReports; }
        }

        public string CopywriteYear
        {
            get { return _login != null ? _login.CopywriteYear : string.Empty; }
        }

        /// <summary>
        /// Set from outside; while true, a kept operator answers scan requests and survives
        /// OnOperatorProcessComplete. Only OnSwitchUser resets it.
        /// </summary>
        public bool IsSessionUser { get; set; }

        /// <summary>
        /// Strips the prefix and suffix of the first of the login's scan value modifiers that
        /// match the scanned code; a code no modifier matches comes back unchanged.
        /// </summary>
        public ScanValueModifierResult ScanValueApplyModifier(string code)
        {
            // The result starts as the code as given, so every early return hands it back
            // unchanged.
            var result = new ScanValueModifierResult { Code = code };

            if (string.IsNullOrEmpty(code) || _login == null || _login.ScanValueModifiers == null)
            {
                return result;
            }

            foreach (LoginScanValueModifierDTO modifier in _login.ScanValueModifiers)
            {
                string prefix = modifier.Prefix ?? string.Empty;
                string suffix = modifier.Suffix ?? string.Empty;

                // A modifier with neither prefix nor suffix would match any code, so it is
                // skipped.
                if (prefix.Length == 0 && suffix.Length == 0)
                {
                    continue;
                }

                // The length test stops prefix and suffix from overlapping: with prefix "AB",
                // suffix "BC" and code "ABC" both ends match, but 3 < 4, so the modifier is
                // skipped.
                if (code.Length >= prefix.Length + suffix.Length
                    && code.StartsWith(prefix, StringComparison.Ordinal)
                    && code.EndsWith(suffix, StringComparison.Ordinal))
                {
                    // Example: prefix "P-", suffix "#", code "P-1234#" gives Substring(2, 7 - 2 -
                    // 1 = 4), which is "1234".
                    result.Code = code.Substring(prefix.Length, code.Length - prefix.Length - suffix.Length);
                    result.IsModified = true;
                    result.IsAutoEnter = modifier.IsAutoEnter;
                    // The first matching modifier wins, so the order of ScanValueModifiers decides
                    // between overlapping ones.
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Closes the application. The exit button passes true; a logout passes false. A logged-in
        /// user is logged out first (LoggedOutEvent).
        /// </summary>
        public void OnExitApplication(bool isExitApplication)
        {
            // A second call is ignored, so LoggedOutEvent and the shutdown run at most once.
            if (_isExiting)
            {
                return;
            }

            _isExiting = true;

            if (isExitApplication)
            {
                // Only the exit path sets this flag; a logout leaves it as it was.
                ExitParameter.IsExitButtonSelected = true;
            }

            // Unlike OnSwitchUser, this keeps _login, IsSessionUser and any pending request; only
            // the operator, the module and the logged-in flag are dropped.
            if (IsLoggedIn)
            {
                ClearOperator();
                _activeModule = null;
                _isLoggedIn = false;
                _eventAggregator.GetEvent<LoggedOutEvent>().Publish(null);
            }

            // Runs whether or not a user was logged in.
            ShutdownApplication();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShutdownApplication()
        {
            // Without a WPF Application object nothing is shut down.
            if (System.Windows.Application.Current != null)
            {
                System.Windows.Application.Current.Shutdown();
            }
        }

        #endregion

        #region Operator

        public bool IsOperatorScanned
        {
            get { return _operator != null; }
        }

        /// <summary>
        /// Asks for an operator scan. During a theatre session the operator already scanned is
        /// checked against the requirements without asking again.
        /// </summary>
        public void RaiseOperatorScanRequest(OperatorRequirements requirements)
        {
            // In a theatre session the kept operator is checked against the new requirements; a
            // failure answers false at once and no scan is asked for.
            if (IsSessionUser && IsOperatorScanned)
            {
                // The pending request is left as it was in this case.
                Answer(requirements, HasPermissions(_operator, requirements));
                return;
            }

            // Stored before the event is published, so a handler that answers at once still finds
            // the requirements.
            _pendingRequirements = requirements;
            _eventAggregator.GetEvent<OperatorScanRequiredEvent>().Publish(requirements);
        }

        public void RaiseTheatreOperatorScanRequest(OperatorRequirements requirements)
        {
            // Same session shortcut as RaiseOperatorScanRequest; only the event asking for the
            // scan differs.
            if (IsSessionUser && IsOperatorScanned)
            {
                Answer(requirements, HasPermissions(_operator, requirements));
                return;
            }

            _pendingRequirements = requirements;
            _eventAggregator.GetEvent<TheatreOperatorScanRequiredEvent>().Publish(requirements);
        }

        /// <summary>
        /// An operator who holds every permission the pending request needs becomes the operator
        /// of the process (OperatorProcessStartedEvent); the request's callback gets the outcome.
        /// </summary>
        public void OnOperatorScanned(OperatorPermissionsDTO oper)
        {
            // Taken and cleared before the callback runs, so a callback that raises a new request
            // does not lose it.
            OperatorRequirements requirements = _pendingRequirements;
            _pendingRequirements = null;

            // Without requirements HasPermissions returns true, so any non-null operator is
            // accepted.
            bool authorised = oper != null && HasPermissions(oper, requirements);

            if (authorised)
            {
                // When the check fails, the earlier operator, if any, stays in place.
                _operator = oper;
                _theatreUsername = oper.TheatreUsername;
                _eventAggregator.GetEvent<OperatorProcessStartedEvent>().Publish(oper);
            }

            Answer(requirements, authorised);
        }

        /// <summary>
        /// The theatre operator's theatre username goes with every later request.
        /// </summary>
        public void OnTheatreOperatorScanned(OperatorPermissionsDTO oper)
        {
            OperatorRequirements requirements = _pendingRequirements;
            _pendingRequirements = null;

            // Same check as OnOperatorScanned; only the theatre username is derived differently.
            bool authorised = oper != null && HasPermissions(oper, requirements);

            if (authorised)
            {
                _operator = oper;
                // Falls back to the login username: an operator with TheatreUsername "" and
                // Username "jdoe" gets "jdoe".
                _theatreUsername = string.IsNullOrEmpty(oper.TheatreUsername) ? oper.Username : oper.TheatreUsername;
                _eventAggregator.GetEvent<OperatorProcessStartedEvent>().Publish(oper);
            }

            Answer(requirements, authorised);
        }

        /// <summary>
        /// The pending request is dropped without calling back; OperatorScanCancelledEvent tells
        /// the views that asked.
        /// </summary>
        public void OnOperatorScanCancelled()
        {
            // The callback of the dropped request is never called, so a view relying on it must
            // also listen for the cancel event.
            _pendingRequirements = null;
            _eventAggregator.GetEvent<OperatorScanCancelledEvent>().Publish(null);
        }

        /// <summary>
        /// The operator is released unless a theatre session keeps them.
        /// </summary>
        public void OnOperatorProcessComplete()
        {
            // OperatorProcessCompleteEvent is published whether or not the operator was kept.
            if (!IsSessionUser)
            {
                ClearOperator();
            }

            _eventAggregator.GetEvent<OperatorProcessCompleteEvent>().Publish(null);
        }

        /// <summary>
        /// True when the scanned operator holds the permission.
        /// </summary>
        public bool HasPermission(PermissionEnum permission)
        {
            // Checks the scanned operator only; the logged-in user's rights play no part.
            return _operator != null
                   && _operator.Permissions != null
                   && _operator.Permissions.Any(p => p.ReferenceCode == permission);
        }

        public string OperatorUsername
        {
            get { return _operator != null ? _operator.Username : null; }
        }

        public string OperatorFullName
        {
            get { return _operator != null ? _operator.FullName : null; }
        }

        public Guid? OperatorId
        {
            // The cast gives the conditional the type Guid?, so null can be returned.
            get { return _operator != null ? (Guid?)_operator.Id : null; }
        }

        public string OperatorPackerRef
        {
            get { return _operator != null ? _operator.PackerRef : null; }
        }

        public long OperatorSkillLevel
        {
            // Zero when no operator is scanned.
            get { return _operator != null ? _operator.SkillLevel : 0; }
        }

        public string TheatreUsername
        {
            // Tied to _operator, so the theatre username is never returned without an operator.
            get { return _operator != null ? _theatreUsername : null; }
        }

        private static bool HasPermissions(OperatorPermissionsDTO oper, OperatorRequirements requirements)
        {
            // No requirements, or no list, means no permission is needed; an empty list also
            // passes, since All over nothing is true.
            if (requirements == null || requirements.PermissionsRequired == null)
            {
                return true;
            }

            // Example: required {A, B}, operator holding {A} gives false; holding {A, B, C} gives
            // true.
            return requirements.PermissionsRequired.All(
                required => oper.Permissions != null && oper.Permissions.Any(p => p.ReferenceCode == required));
        }

        private static void Answer(OperatorRequirements requirements, bool authorised)
        {
            // The callback runs synchronously, before the calling method goes on.
            if (requirements != null && requirements.Callback != null)
            {
                requirements.Callback(authorised);
            }
        }

        private void ClearOperator()
        {
            // Both fields are cleared together so TheatreUsername never outlives the operator.
            _operator = null;
            _theatreUsername = null;
        }

        #endregion

        #region Modules and licence

        public bool IsModuleLoaded
        {
            get { return _activeModule.HasValue; }
        }

        public void OnModuleLoaded(ModuleEnum module)
        {
            // No licence or login check is made here.
            _activeModule = module;
            _eventAggregator.GetEvent<ModuleLoadedEvent>().Publish(module);
        }

        /// <summary>
        /// Leaves the active module for the main menu (ModuleUnloadedEvent).
        /// </summary>
        public void OnSwitchModule()
        {
            // The login and the operator are kept; only the module is left.
            _activeModule = null;
            _eventAggregator.GetEvent<ModuleUnloadedEvent>().Publish(null);
        }

        public ModuleEnum? ActiveModule
        {
            get { return _activeModule; }
        }

        public Guid ActiveModuleId
        {
            get
            {
                // Guid.Empty when no module is active or the login's Modules lack it.
                ModuleDTO module = GetActiveModule();
                return module != null ? module.Id : Guid.Empty;
            }
        }

        public string ActiveModuleDescription
        {
            get
            {
                ModuleDTO module = GetActiveModule();
                if (module != null)
                {
                    return module.Description;
                }

                // Falls back to the enum name when the login has no entry for the module, and to
                // an empty string with no module.
                return _activeModule.HasValue ? _activeModule.Value.ToString() : string.Empty;
            }
        }

        /// <summary>
        /// The Transfer module works with packs away from the processing site.
        /// </summary>
        public bool IsOffsiteModule
        {
            // False when no module is active, since the lifted comparison with null is false.
            get { return _activeModule == ModuleEnum.Transfer; }
        }

        /// <summary>
        /// Set from outside; OnLoggedIn does not touch it.
        /// </summary>
        public PriorityGridDisplayTypeEnum PriorityGridDisplayType { get; set; }

        /// <summary>
        /// Each licence getter reads _login directly, so it answers for an attempted login as well.
        /// </summary>
        public bool IsAdminModuleLicenced { get { return IsModuleLicenced(ModuleEnum.Administration); } }
        public bool IsWashRoomModuleLicenced { get { return IsModuleLicenced(ModuleEnum.WashRoom); } }
        public bool IsStorageCabinetModuleLicenced { get { return IsModuleLicenced(ModuleEnum.StorageCabinet); } }
        public bool IsIAPModuleLicenced { get { return IsModuleLicenced(ModuleEnum.IAP); } }
        public bool IsAutoclaveModuleLicenced { get { return IsModuleLicenced(ModuleEnum.Autoclave); } }
        public bool IsDespatchModuleLicenced { get { return IsModuleLicenced(ModuleEnum.Despatch); } }
        public bool IsTransferModuleLicenced { get { return IsModuleLicenced(ModuleEnum.Transfer); } }
        public bool IsTheatreModuleLicenced { get { return IsModuleLicenced(ModuleEnum.Theatre); } }
        public bool IsComplianceModuleLicenced { get { return IsModuleLicenced(ModuleEnum.Compliance); } }
        public bool IsReportingModuleLicenced { get { return IsModuleLicenced(ModuleEnum.Reporting); } }
        public bool IsStockModuleLicenced { get { return IsModuleLicenced(ModuleEnum.Stock); } }
        public bool IsTransportModuleLicenced { get { return IsModuleLicenced(ModuleEnum.Transport); } }
        public bool IsBookingModuleLicenced { get { return IsModuleLicenced(ModuleEnum.Booking); } }
        public bool IsLoanKitModuleLicenced { get { return IsModuleLicenced(ModuleEnum.LoanKit); } }

        /// <summary>
        /// These three are copied from the login by OnLoggedIn but can be set at any time, and they
        /// outlast OnSwitchUser.
        /// </summary>
        public bool HasSetCheckingFunction { get; set; }

        public bool HasImplantFunction { get; set; }

        public bool HasMachineProgramFunction { get; set; }

        /// <summary>
        /// A module is licenced only when the login's LicencedModules names it.
        /// </summary>
        private bool IsModuleLicenced(ModuleEnum module)
        {
            // A login without a LicencedModules list licenses no module.
            return _login != null && _login.LicencedModules != null && _login.LicencedModules.Contains(module);
        }

        private ModuleDTO GetActiveModule()
        {
            if (!_activeModule.HasValue || _login == null || _login.Modules == null)
            {
                return null;
            }

            // Takes the first entry with that ReferenceCode and, unlike LoginHasModule, ignores
            // IsActive.
            return _login.Modules.FirstOrDefault(m => m.ReferenceCode == _activeModule.Value);
        }

        #endregion

        #region Busy state

        public bool IsBusy
        {
            get { return _busyCount > 0; }
        }

        public bool IsBusyWithMessage { get; set; }

        /// <summary>
        /// Begin and end are counted, so nested processes keep the client busy until the last one
        /// ends; BusyChangedEvent is published when IsBusy changes.
        /// </summary>
        public void OnBusyProcessBegin()
        {
            // Only the step from zero to one publishes, so nested begins raise a single event.
            _busyCount++;

            if (_busyCount == 1)
            {
                _eventAggregator.GetEvent<BusyChangedEvent>().Publish(null);
            }
        }

        public void OnBusyProcessEnd()
        {
            // An unmatched end is ignored, so the count never goes below zero.
            if (_busyCount == 0)
            {
                return;
            }

            _busyCount--;

            if (_busyCount == 0)
            {
                // The message is dropped only when the last busy process ends.
                _busyMessage = null;
                IsBusyWithMessage = false;
                _eventAggregator.GetEvent<BusyChangedEvent>().Publish(null);
            }
        }

        public string BusyMessage
        {
            get { return _busyMessage; }
        }

        /// <summary>
        /// Publishing does not depend on the busy count, and a message alone does not make IsBusy
        /// true.
        /// </summary>
        public void SetBusyMessage(string message)
        {
            _busyMessage = message;
            IsBusyWithMessage = !string.IsNullOrEmpty(message);
            _eventAggregator.GetEvent<BusyMessageUpdateEvent>().Publish(message);
        }

        #endregion

        #region Workstation

        public string WorkstationName
        {
            // Taken from the local machine, not from the login.
            get { return Environment.MachineName; }
        }

        public Guid WorkstationId
        {
            // WorkstationId reads the login, while the other workstation values are copies made by
            // OnLoggedIn.
            get { return _login != null ? _login.WorkstationId : Guid.Empty; }
        }

        public string WorkstationMainLabel { get; set; }

        public string WorkstationSecondaryLabel { get; set; }

        public int WorkstationReportWidth { get; set; }

        public int WorkstationReportHeight { get; set; }

        public bool WorkstationIsTouchScreen { get; set; }

        public Guid? WorkstationHospitalId { get; set; }

        public Guid? WorkstationTransferPointId { get; set; }

        public string WorkstationTransferPointName { get; set; }

        public Guid? WorkstationTheatreGroupId { get; set; }

        public Guid? WorkstationTheatreReportGroupId { get; set; }

        public bool WorkstationAllowIAPOnScreenChecklist { get; set; }

        public bool LogisticsWorkstationTransferPointOnRoute { get; set; }

        public Guid? StockAreaLocationId { get; set; }

        public string StockAreaLocation { get; set; }

        /// <summary>
        /// Overrides StockAreaLocationId for the next request only; the dispatcher clears it after
        /// a response.
        /// </summary>
        public Guid? LookupStockAreaLocationId { get; set; }

        /// <summary>
        /// Copied from the login by OnLoggedIn and not cleared by OnSwitchUser.
        /// </summary>
        public Guid CacheSettingVersion { get; set; }

        public Guid CacheLookupVersion { get; set; }

        #endregion

        #region Deployment

        /// <summary>
        /// The licence the client runs under: for a ClickOnce install the LicenceId the
        /// Bootstrapper keeps in the ConnectionInformation file of the data directory ("key~value"
        /// lines), otherwise the LicenceId appSetting.
        /// </summary>
        public string LicenceId
        {
            get
            {
                // A ClickOnce file value wins; a missing file or key falls through to the
                // appSetting.
                if (IsNetworkDeployed)
                {
                    string licenceId = ReadConnectionInformation("LicenceId");
                    if (licenceId != null)
                    {
                        return licenceId;
                    }
                }

                // Null when the appSetting is absent.
                return ConfigurationManager.AppSettings["LicenceId"];
            }
        }

        public bool IsNetworkDeployed
        {
            get
            {
                try
                {
                    // The ClickOnce types load only when this separate method is compiled, so a
                    // failure to load them surfaces here, inside the try.
                    return GetIsNetworkDeployed();
                }
                catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
                {
                    // ClickOnce is not available on this runtime.
                    return false;
                }
            }
        }

        /// <summary>
        /// Where a ClickOnce install was started from; empty otherwise.
        /// </summary>
        public string ClickOnceLocation
        {
            // CurrentDeployment would throw for an application not deployed by ClickOnce, so it is
            // only reached after IsNetworkDeployed.
            get { return IsNetworkDeployed ? GetActivationLocation() : string.Empty; }
        }

        public Version ClientVersion
        {
            // The version of the assembly that holds this class, which need not be the started
            // executable's.
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        /// <summary>
        /// Kept apart and not inlined so the ClickOnce assembly is loaded only when this method
        /// runs; the same holds for the two methods below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool GetIsNetworkDeployed()
        {
            return ApplicationDeployment.IsNetworkDeployed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetActivationLocation()
        {
            ApplicationDeployment deployment = ApplicationDeployment.CurrentDeployment;
            // UpdateLocation is used when ActivationUri is null; with neither the result is empty.
            Uri location = deployment.ActivationUri ?? deployment.UpdateLocation;
            return location != null ? location.ToString() : string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadConnectionInformation(string key)
        {
            string path = Path.Combine(ApplicationDeployment.CurrentDeployment.DataDirectory, "ConnectionInformation");
            if (!File.Exists(path))
            {
                return null;
            }

            foreach (string line in File.ReadAllLines(path))
            {
                // Example: "LicenceId~abc~x" gives "abc" and drops the rest; lines without '~' are
                // skipped, the key match is case-sensitive and the first matching line wins.
                string[] parts = line.Split('~');
                if (parts.Length >= 2 && parts[0] == key)
                {
                    return parts[1];
                }
            }

            // Null lets LicenceId fall back to the appSetting.
            return null;
        }

        #endregion
    }
}

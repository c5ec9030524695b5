/*
 * Client session contract exposing the logged-in user, the active module, which modules are
 * licenced, the scanned operator, workstation settings and a busy state. It also carries the
 * callbacks for login, operator scan, module load and switching, busy begin and end, and exit.
 * Many workstation, stock-area and cache-version properties have setters, so any holder of the
 * service can change that shared state.
 */
using System;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using System.ServiceModel;

namespace SyvaVan.Client.Infrastructure.Services {
    public interface IAuthorizationService {
        Guid LoginId { get; }

        bool IsLoggedIn { get; }

        /// <summary>
        /// Takes the login with its modules; OnAttemptLogIn below takes the same LoginModulesDTO
        /// type.
        /// </summary>
        void OnLoggedIn(LoginModulesDTO login);

        void OnAttemptLogIn(LoginModulesDTO login);

        string LoginFullName { get; }

        void OnSwitchUser();

        /// <summary>
        /// Checks one module value for the login; IsModuleLoaded and ActiveModule describe the
        /// module actually in use.
        /// </summary>
        bool LoginHasModule(ModuleEnum module);

        bool HasCaldaLiaAdminRights { get; }

        bool HasCaldaLiaSysAdminRights { get; }

        bool HasCaldaLiaSiteAdminRights { get; }

        bool LoginAllowMultiSiteSwitch { get; }

        bool CollectNavigationInformation { get; }

        Guid DefaultSiteLocationId { get; }

        string DefaultSiteLocation { get; }

        string DefaultSiteLocationUnitAcronym { get; }

        string DefaultSiteLocationAddress { get; }

        /// <summary>
        /// Nullable, so callers must handle a login without a hospital id, unlike
        /// DefaultSiteLocationId, which is a plain Guid.
        /// </summary>
        Guid? LoginHospitalId { get; }

        string LoginHospital { get; }

        bool IsFilterRestrictedToDefaultSite { get; }

        bool IsOperatorScanned { get; }

        /// <summary>
        /// Takes OperatorRequirements; the theatre version below takes the same type, and each has
        /// its own scanned callback taking an OperatorPermissionsDTO.
        /// </summary>
        void RaiseOperatorScanRequest(OperatorRequirements requirements);

        void RaiseTheatreOperatorScanRequest(OperatorRequirements requirements);

        void OnOperatorScanned(OperatorPermissionsDTO oper);

        void OnTheatreOperatorScanned(OperatorPermissionsDTO oper);

        void OnOperatorScanCancelled();

        void OnOperatorProcessComplete();

        /// <summary>
        /// Checks permissions by enum value, as LoginHasModule checks modules.
        /// </summary>
        bool HasPermission(PermissionEnum permission);

        bool IsModuleLoaded { get; }

        void OnModuleLoaded(ModuleEnum module);

        void OnSwitchModule();

        /// <summary>
        /// Nullable enum, whereas ActiveModuleId is a non-nullable Guid, so code reading the module
        /// must allow for null.
        /// </summary>
        ModuleEnum? ActiveModule { get; }

        Guid ActiveModuleId { get; }

        string ActiveModuleDescription { get; }

        bool IsOffsiteModule { get; }

        PriorityGridDisplayTypeEnum PriorityGridDisplayType { get; set; }

        /// <summary>
        /// IsBusy has no setter and is changed only through OnBusyProcessBegin and
        /// OnBusyProcessEnd; IsBusyWithMessage is the only busy member that can be set directly.
        /// </summary>
        bool IsBusy { get; }

        bool IsBusyWithMessage { get; set; }

        void OnBusyProcessBegin();

        void OnBusyProcessEnd();

        string BusyMessage { get; }

        /// <summary>
        /// BusyMessage has no setter, so a message can be supplied only through this method.
        /// </summary>
        void SetBusyMessage(string message);

        string WorkstationName { get; }

        string LoginUsername { get; }

        string OperatorUsername { get; }

        string OperatorFullName { get; }

        Guid? OperatorId { get; }

        string OperatorPackerRef { get; }

        string TheatreUsername { get; }

        long OperatorSkillLevel { get; }

        string LicenceId { get; }

        bool IsNetworkDeployed { get; }

        string ClickOnceLocation { get; }

        /// <summary>
        /// Both area modes are nullable, so either may have no value.
        /// </summary>
        WashAreaModeEnum? WashAreaMode { get; }

        AutoclaveAreaModeEnum? AutoclaveAreaMode { get; }

        bool IsMultiSite { get; }

        bool HasTriggeredEvent { get; }

        bool IsCloudHosted { get; }

        /// <summary>
        /// Read-only licence flags, one per module, continuing below IsReportingModuleLicenced;
        /// none can be set through this interface.
        /// </summary>
        bool IsAdminModuleLicenced { get; }
        bool IsWashRoomModuleLicenced { get; }
        bool IsStorageCabinetModuleLicenced { get; }
        bool IsIAPModuleLicenced { get; }
        bool IsAutoclaveModuleLicenced { get; }
        bool IsDespatchModuleLicenced { get; }
        bool IsTransferModuleLicenced { get; }
        bool IsTheatreModuleLicenced { get; }
        bool IsComplianceModuleLicenced { get; }
        bool IsReportingModuleLicenced { get; }

        bool IsStockModuleLicenced { get; }

        bool IsTransportModuleLicenced { get; }

        bool IsBookingModuleLicenced { get; }

        bool IsLoanKitModuleLicenced { get; }

        /// <summary>
        /// Unlike the licence flags, these three function flags have setters;
        /// HasChecklistExtractService below is read-only.
        /// </summary>
        bool HasSetCheckingFunction { get; set; }

        bool HasImplantFunction { get; set; }

        bool HasMachineProgramFunction { get; set; }

        bool HasChecklistExtractService { get; }

        Guid WorkstationId { get; }

        /// <summary>
        /// The workstation labels, report size, touch-screen flag and location ids below all have
        /// setters, unlike WorkstationId and WorkstationName.
        /// </summary>
        string WorkstationMainLabel { get; set; }

        string WorkstationSecondaryLabel { get; set; }

        int WorkstationReportWidth { get; set; }

        int WorkstationReportHeight { get; set; }

        bool WorkstationIsTouchScreen { get; set; }

        /// <summary>
        /// Nullable ids, so a workstation may have no hospital, transfer point or theatre group
        /// set.
        /// </summary>
        Guid? WorkstationHospitalId { get; set; }

        Guid? WorkstationTransferPointId { get; set; }

        string WorkstationTransferPointName { get; set; }

        Guid? WorkstationTheatreGroupId { get; set; }

        Guid? WorkstationTheatreReportGroupId { get; set; }

        bool WorkstationAllowIAPOnScreenChecklist { get; set; }

        bool LogisticsWorkstationTransferPointOnRoute { get; set; }

        Guid? StockAreaLocationId { get; set; }

        string StockAreaLocation { get; set; }

        Guid? LookupStockAreaLocationId { get; set; }

        /// <summary>
        /// Settable Guids that tag the cached setting data and the cached lookup data.
        /// </summary>
        Guid CacheSettingVersion { get; set; }

        Guid CacheLookupVersion { get; set; }

        bool HasLegacyReports { get; }

        bool IsSessionUser { get; set; }

        string CopywriteYear { get; }

        /// <summary>
        /// Returns a ScanValueModifierResult instead of a string, so callers get the whole outcome
        /// of applying a modifier to the scanned code.
        /// </summary>
        ScanValueModifierResult ScanValueApplyModifier(string code);

        Version ClientVersion { get; }

        /// <summary>
        /// A single exit callback whose flag says whether the whole application is exiting.
        /// </summary>
        void OnExitApplication(bool isExitApplication);
    }
}

using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Carries a login's site, modules, licensed functions, workstation settings, versions and
    /// admin rights in one object.
    /// </summary>
    public sealed class LoginModulesDTO : LoginDTO
    {
        #region Properties

        public bool IsLoginPasswordValid { get; set; }

        /// <summary>
        /// Non-nullable, unlike the hospital, stock area and workstation link identifiers below.
        /// </summary>
        public Guid DefaultSiteLocationId { get; set; }

        /// <summary>
        /// Login's default site location.
        /// </summary>
        public string DefaultSiteLocation { get; set; }

        /// <summary>
        /// Login's default site location physical address.
        /// </summary>
        public string DefaultSiteLocationAddress { get; set; }

        /// <summary>
        /// Login's default site location unit acronym.
        /// </summary>
        public string DefaultSiteLocationUnitAcronym { get; set; }

        /// <summary>
        /// Indicates whether the login is restricted to working only
        /// with records for their default site.
        /// </summary>
        public bool IsFilterRestrictedToDefaultSite { get; set; }

        /// <summary>
        /// Login-level hospital; WorkstationHospitalId below carries the workstation's own, and the
        /// two can hold different values.
        /// </summary>
        public Guid? LoginHospitalId { get; set; }

        public string LoginHospital { get; set; }

        public Guid? StockAreaLocationId { get; set; }

        public string StockAreaLocation { get; set; }

        /// <summary>
        /// Gets or sets a list of enabled CSSD modules for the login.
        /// </summary>
        public List<ModuleDTO> Modules { get; set; }

        /// <summary>
        /// IsPasswordExpired, PasswordExpiryDays and IsPasswordExpirySoon are set independently;
        /// nothing here derives one from another.
        /// </summary>
        public bool IsPasswordExpired { get; set; }

        public int PasswordExpiryDays { get; set; }

        public bool IsPasswordExpirySoon { get; set; }

        /// <summary>
        /// Indicates whether the password requires changing as it contains characters
        /// outside the criteria for the site.
        /// </summary>
        public bool IsPasswordOutsideCritera { get; set; }

        /// <summary>
        /// List of the active modules within the system.
        /// </summary>
        public List<ModuleEnum> LicencedModules { get; set; }

        /// <summary>
        /// Indicates whether set checking is an available function within the active licence.
        /// </summary>
        public bool HasSetCheckingFunction { get; set; }

        /// <summary>
        /// Indicates whether implant tracking is an available function within the active licence.
        /// </summary>
        public bool HasImplantFunction { get; set; }

        /// <summary>
        /// Indicates whether machine program functionality is available in the active licence.
        /// </summary>
        public bool HasMachineProgramFunction { get; set; }

        /// <summary>
        /// Indicates whether the checklist extraction tool is available in the active licence.
        /// </summary>
        public bool HasChecklistExtractService { get; set; }

        /// <summary>
        /// Indicates whether the installtion is hosted within the cloud, e.g. AWS.
        /// </summary>
        public bool IsCloudHosted { get; set; }

        #region Workstation Settings

        /// <summary>
        /// Indicates whether workstation details (name/licence key) is valid.
        /// </summary>
        public bool IsWorkstationValid { get; set; }

        /// <summary>
        /// Gets or sets the workstation's unique identifier.
        /// </summary>
        public Guid WorkstationId { get; set; }

        /// <summary>
        /// Named after MainLabel, SecondaryLabel, ReportWidth and ReportHeight on
        /// WorkstationFullDTO, with a Workstation prefix.
        /// </summary>
        public string WorkstationMainLabel { get; set; }

        public string WorkstationSecondaryLabel { get; set; }

        public int WorkstationReportWidth { get; set; }

        public int WorkstationReportHeight { get; set; }

        public bool WorkstationIsTouchScreen { get; set; }

        /// <summary>
        /// Transfer point id and name are separate fields; the id is nullable, so a workstation
        /// need not have one.
        /// </summary>
        public Guid? WorkstationTransferPointId { get; set; }

        public string WorkstationTransferPointName { get; set; }

        public Guid? WorkstationTheatreGroupId { get; set; }

        public Guid? WorkstationTheatreReportGroupId { get; set; }

        public Guid? WorkstationHospitalId { get; set; }

        public bool WorkstationAllowIAPOnScreenChecklist { get; set; }

        public bool LogisticsWorkstationTransferPointOnRoute { get; set; }
        #endregion

        /// <summary>
        /// Indicates whether the version of the running client matches the
        /// version of the database/server instance.
        /// </summary>
        public bool IsAssemblyVersionMatch { get; set; }

        /// <summary>
        /// Null until assigned; IsAssemblyVersionMatch is a separate flag, not computed from it.
        /// </summary>
        public Version ServerVersion { get; set; }

        public string CopywriteYear { get; set; }

        public bool IsMultiSite { get; set; }

        public bool HasTriggeredEvent { get; set; }

        /// <summary>
        /// ModuleRefreshDTO carries the same pair of cache version Guids.
        /// </summary>
        public Guid CacheSettingVersion { get; set; }

        public Guid CacheLookupVersion { get; set; }
        public bool HasLegacyReports { get; set; }

        public bool LoginAllowMultiSiteSwitch { get; set; }

        public String BroadcastMessage { get; set; }

        /// <summary>
        /// Null until assigned; no constructor creates the list.
        /// </summary>
        public List<LoginScanValueModifierDTO> ScanValueModifiers { get; set; }

        /// <summary>
        /// Same nullable protected type as LoginHeaderDTO, where any value marks a system login.
        /// </summary>
        public ProtectedTypeEnum? ProtectedType { get; set; }

        /// <summary>
        /// Login belongs to the HealthEdge Role.
        /// </summary>
        public bool HasHealthEdgeAdminRights { get; set; }

        /// <summary>
        /// System Administrators (*System role) are granted access to all areas
        /// across all sites within a scope.
        /// </summary>
        public bool HasHealthEdgeSysAdminRights { get; set; }

        /// <summary>
        /// Site Administrators (*Site role) are granted access to all areas
        /// within their own site.
        /// </summary>
        public bool HasHealthEdgeSiteAdminRights { get; set; }

        public bool CollectNavigationInformation { get; set; }
        #endregion
    }
}

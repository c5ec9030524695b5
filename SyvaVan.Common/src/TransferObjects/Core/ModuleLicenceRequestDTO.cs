/*
 * Carries one module licence request: the module and the site as coded lookup items, the current,
 * requested and approved operator counts, and a licence key. It also holds five validity flags,
 * one each for the module, the site and the three counts, which nothing in the class sets or
 * checks.
 */
namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Module licence request DTO
    /// </summary>
    public class ModuleLicenceRequestDTO : TransferObject
    {
        #region Public Properties
        public ForeignKeyItemWithCode Module { get; set; }

        public ForeignKeyItemWithCode SiteLocation { get; set; }

        public int CurrentOperators { get; set; }

        public int RequestedOperators { get; set; }

        public int ApprovedOperators { get; set; }

        public bool ModuleValid { get; set; }

        public bool CurrentSiteValid { get; set; }

        public bool CurrentOperatorsValid { get; set; }

        public bool RequestedOperatorsValid { get; set; }

        public bool ApprovedOperatorsValid { get; set; }

        public string LicenceKey { get; set; }

        #endregion
    }
}

/*
 * Search criteria for procedure extras: inactive inclusion, description text, and flags for
 * parent-only search and for child extras in results.
 */
namespace SyvaVan.Common.TransferObjects.Bookings
{
    using SyvaVan.Common;
	
	public class ProcedureExtraFilterDTO : FilterTransferObject	{
        /// <summary>
        /// Always true, so these searches are paged.
        /// </summary>
        public override bool IsPagingRequired
        {
            get { return true; }
        }
        public bool IncludeInactive { get; set; }

        public string Description { get; set; }

        public bool SearchParentProcedureExtraOnly { get; set; }

        public bool IncludeChildProcedureExtrasInResults { get; set; }
	}
}

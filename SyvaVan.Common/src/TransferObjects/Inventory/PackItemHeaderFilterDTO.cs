/*
 * Filters pack item headers by description.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PackItemHeaderFilterDTO : ActivateFilterObject
    {
        public string Description { get; set; }

        /// <summary>
        /// Always returns true, so paging is requested for this filter.
        /// </summary>
        public override bool IsPagingRequired
        {
            get
            {
                return true;
            }
        }
    }
}

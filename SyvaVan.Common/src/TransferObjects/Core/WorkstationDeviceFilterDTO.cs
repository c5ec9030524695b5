/*
 * Filters devices by an optional authentication-pending state.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public class WorkstationDeviceFilterDTO : ActivateFilterObject
    {
        public bool? IsAuthenticationPending { get; set; }
        /// <summary>
        /// Always reports that paging is required.
        /// </summary>
        public override bool IsPagingRequired => true;
    }
}

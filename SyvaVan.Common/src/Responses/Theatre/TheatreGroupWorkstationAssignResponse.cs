/*
 * Returns a theatre group id and an optional report group id, null when absent.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreGroupWorkstationAssignResponse : CustomResponse
    {
        public System.Guid TheatreGroupId { get; set; }

        public System.Guid? TheatreReportGroupId { get; set; }
    }
}

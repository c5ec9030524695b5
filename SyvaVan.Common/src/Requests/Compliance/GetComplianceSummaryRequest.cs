/*
 * Request message with no fields; its type alone asks for the compliance summary.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Compliance;

namespace SyvaVan.Common.Requests.Compliance
{
    public sealed class GetComplianceSummaryRequest : CustomRequest
    {
    }
}

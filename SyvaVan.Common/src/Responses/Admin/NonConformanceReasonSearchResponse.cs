/*
 * Search response that returns NonConformanceReasonHeaderDTO rows, with an empty body.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class NonConformanceReasonSearchResponse : SearchEntityResponse<NonConformanceReasonHeaderDTO>
    {
    }
}

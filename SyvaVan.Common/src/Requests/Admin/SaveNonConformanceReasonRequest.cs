using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to save a non conformance reason
    /// </summary>
    public sealed class SaveNonConformanceReasonRequest : SaveEntityRequest<NonConformanceReasonFullDTO>
    {
    }
}

/*
 * Returns one patient item transfer object in Entity.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class PatientItemResponse : EntityResponse<PatientItemDTO>
    {
    }
}

/*
 * Returns one full patient record in Entity.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class PatientRecordResponse : EntityResponse<PatientRecordFullDTO>
    {
    }
}

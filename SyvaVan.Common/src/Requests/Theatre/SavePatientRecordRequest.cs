/*
 * Sealed save request on PatientRecordFullDTO, the same payload type that
 * SignOffPatientRecordRequest uses.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SavePatientRecordRequest : SaveEntityRequest<PatientRecordFullDTO> { }
}

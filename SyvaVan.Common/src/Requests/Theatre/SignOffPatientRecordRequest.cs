/*
 * Sealed save request on PatientRecordFullDTO; only its type sets it apart from
 * SavePatientRecordRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SignOffPatientRecordRequest : SaveEntityRequest<PatientRecordFullDTO> { }
}

/*
 * Sealed search request typed on PatientRecordFilterDTO, with no members of its own.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SearchPatientRecordRequest : SearchEntityRequest<PatientRecordFilterDTO> { }
}

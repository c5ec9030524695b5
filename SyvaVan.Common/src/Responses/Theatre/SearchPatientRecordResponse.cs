/*
 * Paged search results of patient record header records with totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class SearchPatientRecordResponse : SearchEntityResponse<PatientRecordHeaderDTO>
    {
    }
}

/*
 * Paged search results of patient item header records with totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class PatientItemSearchResponse : SearchEntityResponse<PatientItemHeaderDTO>
    {
    }
}

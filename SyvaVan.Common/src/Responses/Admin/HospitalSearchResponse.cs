/*
 * Search response that returns HospitalHeaderDTO rows and adds no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class HospitalSearchResponse : SearchEntityResponse<HospitalHeaderDTO>
    {
    }
}

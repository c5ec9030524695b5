/*
 * Sealed RecoverEntityRequest with no added members; its type alone identifies it.
 */
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class RecoverHospitalRequest : RecoverEntityRequest
    {
    }
}

/*
 * Save request whose payload type is HospitalFullDTO; it declares no other members.
 */
namespace SyvaVan.Common.Requests.Admin
{
    using SyvaVan.Common.TransferObjects.Admin;

    public sealed class SaveHospitalRequest : SaveEntityRequest<HospitalFullDTO>
    {
    }
}

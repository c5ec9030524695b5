/*
 * A sealed save request carrying a SupplierFullDTO, with no other members.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Admin;
namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SaveSupplierRequest : SaveEntityRequest<SupplierFullDTO>
    {

    }

}

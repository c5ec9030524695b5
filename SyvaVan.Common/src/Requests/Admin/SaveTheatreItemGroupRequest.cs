using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to save a Theatre Item Group
    /// </summary>
    public sealed class SaveTheatreItemGroupRequest : SaveEntityRequest<TheatreItemGroupDTO>
    {
    }
}

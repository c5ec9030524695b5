using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to  a new record in the MediaFile table
    /// </summary>
    public sealed class SaveMediaFileRequest : SaveEntityRequest<MediaFileDTO>
    {
    }
}

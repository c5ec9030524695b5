using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to get non conformance media
    /// </summary>
    public sealed class GetNonConformanceMediaRequest : GetEntityRequest
    {
    }

    /// <summary>
    /// Request to get a non conformance media file
    /// </summary>
    public sealed class GetNonConformanceMediaFileRequest : GetEntityRequest
    {
        /// <summary>
        /// Whether the media is retrieved in full size
        /// </summary>
        public bool IgnoreResizeOption { get; set; }
    }
}

using SyvaVan.Common.Enums;

// ReSharper disable once CheckNamespace
namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to get blob of file from MediaFile table for checklists
    /// </summary>
    public sealed class GetMediaForChecklistRequest : GetEntityRequest
    {
    }

    /// <summary>
    /// Request to get blob of file for Checklists dependant on Officine,...
    /// </summary>
    public sealed class GetAdditionalMediaWithChecklistRequest : GetEntityRequest
    {
    }

    /// <summary>
    /// Request to get blob of file from MediaFile table
    /// </summary>
    public sealed class GetMediaFilesForEntityRequest : GetEntityRequest
    {
        /// <summary>
        /// Moduel the media id need to be retrieved for
        /// </summary>
        public MediaSourceEnum MediaType { get; set; }
    }

    /// <summary>
    /// Request to get blob of file from MediaFile table
    /// </summary>
    public sealed class GetMediaFileForEntityRequest : GetEntityRequest
    {
        /// <summary>
        /// Moduel the media id need to be retrieved for
        /// </summary>
        public MediaSourceEnum MediaType { get; set; }

        /// <summary>
        /// To ignore is if the image need to be retrived in full size using in components... 
        /// </summary>
        public bool IgnoreResizeOption { get; set; }
    }
}

namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Values of the system setting ImageSizeExceedsMaxAction: what is done with an uploaded image
    /// over the maximum size. Any other value keeps the image as uploaded.
    /// </summary>
    public enum ImageSizeExceedMaxActionEnum
    {
        AutoReduce = 1,
        AskToReduce = 2
    }
}

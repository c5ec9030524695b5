namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Values of the system setting OnLargeImageUpload: what is done with an uploaded image over
    /// the resize limit. Any other value keeps the image as uploaded.
    /// </summary>
    public enum OnLargeImageUploadEnum
    {
        AutoResize = 1,
        PromptUserResizeSelection = 2
    }
}

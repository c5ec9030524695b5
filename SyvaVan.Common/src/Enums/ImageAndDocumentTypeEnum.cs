/*
 * Media kinds: Image 0, Document 1, Video 2.
 */
namespace SyvaVan.Common.Enums
{
    public enum ImageAndDocumentTypeEnum
    {
        Image = 0,
        Document = 1,
        Video = 2
    }
}

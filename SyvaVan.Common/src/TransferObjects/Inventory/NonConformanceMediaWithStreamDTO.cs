/*
 * Extends the media entry with the file bytes and a resized flag; the inherited FileStatus still
 * applies.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class NonConformanceMediaWithStreamDTO : NonConformanceMediaDTO
    {
        public byte[] FileStream { get; set; }

        public bool IsImageResized { get; set; }
    }
}

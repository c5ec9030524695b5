/*
 * Holds a pack's identity together with a validation result flag and a message.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PackValidationDTO : TransferObject
    {
        //Pack details
        public string Description { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }

        //Pack validation
        public bool IsValid { get; set; }
        /// <summary>
        /// Message goes with IsValid; nothing here ties the two together.
        /// </summary>
        public string Message { get; set; }
    }
}

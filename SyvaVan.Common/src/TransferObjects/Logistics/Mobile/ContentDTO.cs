/*
 * Holds the description and code of one entry in a trolley's contents list.
 */
namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class ContentDTO : TransferObject
    {
        public string Description { get; set; }
        public string Code { get; set; }
    }
}

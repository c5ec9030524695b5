/*
 * Filter that lets a query also return inactive records when IncludeInactive is set.
 */
namespace SyvaVan.Common.TransferObjects
{
    public class ActivateFilterObject : FilterTransferObject
    {
        public bool IncludeInactive { get; set; }
    }
}

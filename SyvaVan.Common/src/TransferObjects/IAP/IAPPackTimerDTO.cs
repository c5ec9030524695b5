/*
 * Wraps a single pack header, exposed through the lower-case property pack.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class IAPPackTimerDTO : TransferObject
    {
        public PackHeaderDTO pack { get; set; }
    }
}

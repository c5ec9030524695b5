/*
 * Gives a pack's unique code, GIAI, description and transfer point as plain text for despatch
 * transport.
 */
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public class DespatchTransportPackDTO : TransferObject
    {
        public string UniqueCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string TransferPoint { get; set; }
    }
}

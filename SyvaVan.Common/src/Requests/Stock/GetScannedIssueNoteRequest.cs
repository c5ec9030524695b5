/*
 * Custom request that carries one scanned code and a flag to its handler.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetScannedIssueNoteRequest : CustomRequest
    {
        /// <summary>
        /// Raw scanned text, passed on without trimming or validation.
        /// </summary>
        public string UniqueCode { get; set; }
        /// <summary>
        /// Defaults to false when the sender does not set it.
        /// </summary>
        public bool NotReceivedOnly { get; set; }
    }
}

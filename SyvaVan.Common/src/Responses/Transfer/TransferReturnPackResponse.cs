/*
 * Returns an optional new reference id, null unless a handler sets it.
 */
using System;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class TransferReturnPackResponse : CustomResponse
    {
        public Guid? NewReferenceId { get; set; }
    }
}

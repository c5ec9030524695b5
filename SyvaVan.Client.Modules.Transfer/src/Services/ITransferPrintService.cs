/*
 * Contract for printing the transfer note identified by a Guid.
 */
using System;

namespace SyvaVan.Client.Modules.Transfer.Services
{
    public interface ITransferPrintService
    {
        void PrintTransferNote(Guid id);
    }
}

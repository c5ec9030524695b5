/*
 * Describes one transfer: its unique code, sending point, optional destination, a return flag, and
 * the packs and trolleys it holds. It also carries a chosen printer and a number of delivery
 * copies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class TransferDTO : TransferObject
    {
        public string UniqueCode { get; set; }
        public string SelectedPrinter { get; set; }
        public int DeliveryCopies { get; set; }
        public Guid SendTransferPointId { get; set; }
        public Guid? DestinationTransferPointId { get; set; }
        public bool IsReturn { get; set; }
        public List<TransferPackDTO> TransferPacks { get; set; } 
        public List<TransferPrintTrolleyDTO> TransferTrolleys { get; set; }
    }
}

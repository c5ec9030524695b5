/*
 * Describes a despatch credit and the invoice packs it covers. DespatchInvoicePackDTO holds one
 * pack's identity, priority, costs, weights, destination, trolley and barcode, and its Clone
 * method produces a field-by-field copy of it. Nothing here derives totals or weights from the
 * other values.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object form the Despatch Credit Table
    /// </summary>
    public sealed class DespatchCreditDTO : VersionedObject
    {
        #region Public Properties
        public bool ReturnToDespatch { get; set; }
        public string OriginalInvoiceRef { get; set; }
        public string CreditUniqueCode { get; set; }
        /// <summary>
        /// This list is not created by the class and stays null until a caller assigns it.
        /// </summary>
        public List<DespatchInvoicePackDTO> InvoicePacks { get; set; }
        #endregion
    }

    /// <summary>
    /// DTO object form the DEspatch Invoice Packs Table
    /// </summary>
    public sealed class DespatchInvoicePackDTO : TransferObject, ICloneable
    {
        #region Public Properties
        public TrackedEntityTypeEnum Type { get; set; }

        public Guid PackId { get; set; }

        public Guid TransferPointId { get; set; }

        public PackPriorityEnum CurrentPackPriority { get; set; }

        /// <summary>
        /// The quantity may be null, and Clone passes a null value across unchanged.
        /// </summary>
        public int? Quantity { get; set; }

        /// <summary>
        /// The cost fields are float while the weight fields are decimal; PackTotal is stored as
        /// given rather than computed from Cost and VAT.
        /// </summary>
        public float Cost { get; set; }

        public float VAT { get; set; }

        public float PackTotal { get; set; }

        public float Delivery { get; set; }

        public float Extra { get; set; }

        public float Labour { get; set; }

        public float Consumable { get; set; }

        public string PackUniqueCode { get; set; }

        public string PackUserCode { get; set; }

        public string PackGIAI { get; set; }

        public string PackDescription { get; set; }

        public string PackDefaultTransferPointName { get; set; }

        public int Lot { get; set; }

        public long PackItemCount { get; set; }


        public string TransferPointName { get; set; }

        public string CostCentre { get; set; }

        public string Level1 { get; set; }

        public string Level2 { get; set; }

        public string SendTransferPointName { get; set; }

        public Guid? TrolleyId { get; set; }

        public string TrolleyName { get; set; }

        public string PackBarcode { get; set; }

        /// <summary>
        /// Clone copies only the array reference, so the original and its clone share the same
        /// image bytes.
        /// </summary>
        public byte[] PackBarcodeImage { get; set; }

        public decimal WeightPerItem { get; set; }

        public decimal TotalWeight { get; set; }

        public DateTime? RemovalDate { get; set; }

        public Guid PrintGroupId { get; set; }


        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies Id plus every property declared in this class into a new instance. A property
        /// added to the class must also be added here, or clones will silently lose its value.
        /// </summary>
        public object Clone()
        {
            return new DespatchInvoicePackDTO()
            {
                Type = this.Type,
                Id = this.Id,
                PackId = this.PackId,
                CurrentPackPriority = this.CurrentPackPriority,
                TransferPointId = this.TransferPointId,
                Quantity = this.Quantity,
                Cost = this.Cost,
                VAT = this.VAT,
                PackTotal = this.PackTotal,
                Delivery = this.Delivery,
                Extra = this.Extra,
                Labour = this.Labour,
                Consumable = this.Consumable,
                PackUniqueCode = this.PackUniqueCode,
                PackUserCode = this.PackUserCode,
                PackGIAI = this.PackGIAI,
                PackDescription = this.PackDescription,
                PackDefaultTransferPointName = this.PackDefaultTransferPointName,
                TransferPointName = this.TransferPointName,
                CostCentre = this.CostCentre,
                Level1 = this.Level1,
                Level2 = this.Level2,
                Lot = this.Lot,
                PackItemCount = this.PackItemCount,
                PackBarcode = this.PackBarcode,
                PackBarcodeImage = this.PackBarcodeImage,
                WeightPerItem = this.WeightPerItem,
                TotalWeight = this.TotalWeight,
                PrintGroupId = this.PrintGroupId,
                SendTransferPointName = this.SendTransferPointName,
                RemovalDate = this.RemovalDate,
                TrolleyId = this.TrolleyId,
                TrolleyName = this.TrolleyName
            };
        }
        #endregion

    }
}

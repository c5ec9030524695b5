/*
 * Carries the data for one loan kit's paperwork: version details, site and transfer point text, a
 * reference with its barcode as both text and bytes, and a list of per-set paperwork entries. The
 * constructor starts Items as an empty list. Clone builds a new instance whose Items holds a clone
 * of each entry.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class LoanKitPaperworkDataSourceDTO : TransferObject
    {
        #region Properties

        public int VersionNo { get; set; }

        public DateTime VersionCreated { get; set; }

        public string DefaultTransferPoint { get; set; }
        
        public string SiteLocationName { get; set; }
        
        public string SiteLocationAddress { get; set; }

        public string LoanKitReferenceNumber { get; set; }

        public string BarcodeValue { get; set; }

        /// <summary>
        /// Barcode is an array, so Clone copies only its reference. The clone and the source then
        /// share the same bytes, and a change to the array's contents shows in both.
        /// </summary>
        public byte[] Barcode { get; set; }

        public string Name { get; set; }

        public string Comment { get; set; }

        public DateTime? TheatreDate { get; set; }

        public IList<LoanKitSetPaperworkDTO> Items { get; set; }

        #endregion


        #region Ctor
        public LoanKitPaperworkDataSourceDTO ()
        {
            this.Items = new List<LoanKitSetPaperworkDTO>();
        }


        public object Clone ()
        {
            LoanKitPaperworkDataSourceDTO out_paperWorkDataSourceDto = new LoanKitPaperworkDataSourceDTO
            {
                Id = this.Id,
                VersionNo = this.VersionNo,
                VersionCreated = this.VersionCreated,
                DefaultTransferPoint = this.DefaultTransferPoint,
                SiteLocationName = this.SiteLocationName,
                SiteLocationAddress = this.SiteLocationAddress,
                LoanKitReferenceNumber = this.LoanKitReferenceNumber,
                BarcodeValue = this.BarcodeValue,
                Barcode = this.Barcode,
                Name = this.Name,
                TheatreDate = this.TheatreDate,
                Comment = this.Comment,
                Items = new List<LoanKitSetPaperworkDTO>()
            };

            // When Items is null, the clone still gets an empty list rather than null. A null
            // entry inside the list would throw at its Clone call. An entry whose Clone returns
            // another type is added as null through the as cast.
            if (this.Items != null)
            {
                foreach (LoanKitSetPaperworkDTO paperWorkItemDTO in this.Items)
                {
                    out_paperWorkDataSourceDto.Items.Add(paperWorkItemDTO.Clone() as LoanKitSetPaperworkDTO);
                }
            }

            return out_paperWorkDataSourceDto;
        }

        #endregion
    }
}

/*
 * Carries the data printed on an action label: the unique code, user code, GIAI and description
 * for both a pack and a stock item, plus the sent date, type, reason and location name. Clone
 * produces a separate copy of the label.
 */
using Agatha.Common;
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Action label dto for deviate/sterilisethis
    /// </summary>
    public sealed class ItemActionLabelDTO : TransferObject
    {
        

        /// <summary>Pack Unique Code</summary>
        public string PackUniqueCode { get; set; }

        /// <summary>Pack User Code</summary>
        public string PackUserCode { get; set; }

        /// <summary>Pack GIAI</summary>
        public string PackGIAI { get; set; }
                 
        /// <summary>Pack Description</summary>
        public string PackDescription { get; set; }



        /// <summary>Stock Unique Code</summary>
        public string StockUniqueCode { get; set; }

        /// <summary>Stock User Code</summary>
        public string StockUserCode { get; set; }

        /// <summary>Stock GIAI</summary>
        public string StockGIAI { get; set; }

        /// <summary>Stock Description</summary>
        public string StockDescription { get; set; }

        /// <summary>Sent date</summary>
        public DateTime SentDate { get; set; }

        /// <summary>Type</summary>
        public string Type { get; set; }

        /// <summary>Reason</summary>
        public string Reason { get; set; }

        /// <summary>Location Name</summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Returns a new ItemActionLabelDTO typed as Object, so callers must cast it back. Only Id
        /// and the properties declared in this class are set. A property added to the class later
        /// stays at its default in the copy unless it is also added to the initializer below.
        /// </summary>
        public Object Clone()
        {
            // Strings are shared between the original and the copy, which is harmless because
            // strings are immutable. SentDate is a value type, so changing the copy never alters
            // the original.
            return new ItemActionLabelDTO
            {
                Id = this.Id,
                PackUniqueCode = this.PackUniqueCode,
                PackUserCode = this.PackUserCode,
                PackGIAI = this.PackGIAI,
                PackDescription = this.PackDescription,
                StockUniqueCode = this.StockUniqueCode,
                StockUserCode = this.StockUserCode,
                StockGIAI = this.StockGIAI,
                StockDescription = this.StockDescription,
                SentDate = this.SentDate,
                Type = this.Type,
                Reason = this.Reason,
                LocationName = this.LocationName
            };

        }
    }
}

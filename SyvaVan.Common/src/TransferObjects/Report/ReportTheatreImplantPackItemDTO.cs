/*
 * One item line of a theatre implant pack for a report: sort position, line type, the item's GIAI
 * and batch number, a quantity, and the stock item's codes, type and description.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class:	ReportTheatreImplantPackItemDTO
    //  Desc:   Theatre Implant pack item report transfer object.
    // ##############################################################
    public sealed class ReportTheatreImplantPackItemDTO : TransferObject
    {
        // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public int SortOrder
        {
            // No ordering or uniqueness is enforced by the class.
            get;
            set;
        }
        public PackItemLineTypeEnum LineType
        {
            get;
            set;
        }

        public string PackItemGIAI
        {
            get;
            set;
        }
        /// <summary>
        /// Free text with no format check here.
        /// </summary>
        public string BatchNumber
        {
            get;
            set;
        }
        /// <summary>
        /// A 64-bit integer, so values beyond int's maximum of 2,147,483,647 fit; there is no sign
        /// check.
        /// </summary>
        public Int64 Quantity
        {
            get;
            set;
        }

        public string StockUserCode
        {
            get;
            set;
        }
        public string StockUniqueCode
        {
            get;
            set;
        }
        public string StockItemType
        {
            get;
            set;
        }
        public string StockDescription
        {
            get;
            set;
        }

        #endregion "Properties"
    }
}

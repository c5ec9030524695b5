/*
 * One line of a pack version history report: the line type, an action label, the stock item's
 * codes and description, its quantity before and after, and a sort position.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class:	ReportPackVersionHistoryStockDTO
    //  Desc:   Pack version history stock report transfer object.
    // ##############################################################
    public sealed class ReportPackVersionHistoryStockDTO : TransferObject
    {
        // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public PackItemLineTypeEnum LineType
        {
            get;
            set;
        }
        public string Action
        {
            get;
            set;
        }
        public string StockCode
        {
            get;
            set;
        }
        public string StockUserCode
        {
            get;
            set;
        }
        public string StockDescription
        {
            get;
            set;
        }
        public int Quantity
        {
            get;
            set;
        }
        /// <summary>
        /// No difference is computed here; a change from 4 to 6 is carried as PreviousQuantity 4
        /// and Quantity 6.
        /// </summary>
        public int PreviousQuantity
        {
            get;
            set;
        }
        /// <summary>
        /// Plain int with no uniqueness or ordering enforced by the class.
        /// </summary>
        public int SortOrder
        {
            get;
            set;
        }

        #endregion "Properties"
    }
}

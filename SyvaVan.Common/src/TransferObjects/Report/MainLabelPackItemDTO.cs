/*
 * Carries one line of a pack's main label, with stock codes, quantities, checking flags and a list
 * of missing-reason entries, and can copy itself through Clone. The constructor starts the
 * sub-component description list empty, while MissingReasons stays null until it is set. Clone
 * builds a new instance from most of the properties and deep-copies each missing reason through
 * that reason's own Clone. It hands the same sub-component description list instance to the copy,
 * so later edits to that list show in both objects.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public class MainLabelPackItemDTO : TransferObject
    {
        public MainLabelPackItemDTO()
        {
            // MissingReasons is not created here, so a new instance has an empty description list
            // but a null MissingReasons.
            StockSubComponentDescriptions = new List<string>();
        }

        public int SortOrder { get; set; }
        public PackItemLineTypeEnum LineType { get; set; }
        public string StockUserCode { get; set; }
        public string StockUniqueCode { get; set; }
        public string StockDescription { get; set; }
        public string StockSerialNumber { get; set; }
        public string StockDisplayCode { get; set; }
        public LookupNameEnum? StockItemTypeName { get; set; }
        public bool StockHasSubComponents { get; set; }
        public IList<string> StockSubComponentDescriptions { get; set; }
        public string StockSubComponentDescription { get; set; }
        public bool StockIsSubComponentRow { get; set; }
        public bool HasPackItemGIAI { get; set; }
        public bool PrintChecked { get; set; }
        public String CheckingStatus { get; set; }
        public long Quantity { get; set; }
        public long? MissingQuantity { get; set; }
        public long ActualQuantity { get; set; }
        public bool IsBold { get; set; }
        public IList<MainLabelMissingReasonDTO> MissingReasons { get; set; }

        /// <summary>
        /// Yields "Ins" only when StockItemTypeName holds LookupNameEnum.Instrument; a null value
        /// or any other type gives an empty string, so callers can print it without a null check.
        /// </summary>
        public string StockItemTypeDesc
        {
            get
            {
                if (StockItemTypeName == null)
                    return string.Empty;
                else if (StockItemTypeName.Value == LookupNameEnum.Instrument)
                    return "Ins";
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns object, so callers cast the result back to MainLabelPackItemDTO.
        /// </summary>
        public object Clone()
        {
            // MissingReasons always starts as a fresh list here, so the copy gets an empty list
            // rather than null even when the source has none.
            MainLabelPackItemDTO o = new MainLabelPackItemDTO {
                Id = Id,
                SortOrder = SortOrder,
                LineType = LineType, 
                StockUserCode = StockUserCode, 
                StockUniqueCode = StockUniqueCode, 
                StockDescription = StockDescription,
                StockSerialNumber = StockSerialNumber,
                StockDisplayCode = StockDisplayCode,
                StockItemTypeName = StockItemTypeName,
                IsBold = IsBold,
                HasPackItemGIAI = HasPackItemGIAI,
                PrintChecked = PrintChecked,
                CheckingStatus = CheckingStatus,
                Quantity = Quantity,
                MissingQuantity = MissingQuantity,
                ActualQuantity = ActualQuantity,
                StockSubComponentDescriptions = StockSubComponentDescriptions,
                StockHasSubComponents = StockHasSubComponents,
                StockSubComponentDescription = StockSubComponentDescription,
                MissingReasons = new List<MainLabelMissingReasonDTO>()
            };
            
            if (MissingReasons != null)
            {
                foreach (var reason in MissingReasons)
                {
                    // Each reason is cloned rather than shared. The as cast adds null if the
                    // returned object is not a MainLabelMissingReasonDTO, and a null entry in the
                    // source list throws when Clone is called on it.
                    o.MissingReasons.Add(reason.Clone() as MainLabelMissingReasonDTO);
                }
            }
            return o;
        }
    }
}

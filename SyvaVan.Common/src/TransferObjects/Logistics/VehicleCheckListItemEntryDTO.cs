/*
 * Answer to one check list item: the item itself, its checked state, value, defect text and defect
 * pictures.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class VehicleCheckListItemEntryDTO : TransferObject
    {
        public VehicleCheckListItemDTO VehicleCheckListItem { get; set; }

        public bool Checked { get; set; }

        public string Value { get; set; }

        public string Defect { get; set; }

        /// <summary>
        /// Has no initializer, so it is null unless set.
        /// </summary>
        public List<string> DefectPictures { get; set; }
    }
}

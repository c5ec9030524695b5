/*
 * Describes one GS1 segment: its enum type, data type and format strings, value, identifier,
 * position and a group separator flag.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class GS1SegmentValueDTO : TransferObject
    {
        public GS1SegmentEnum Type { get; set; }

        public string DataType { get; set; }

        public string Format { get; set; }

        public string Value { get; set; }

        public string Identifier { get; set; }

        /// <summary>
        /// A plain number; nothing in this class sorts segments by it.
        /// </summary>
        public int Order { get; set; }

        public bool AddGroupSeperater { get; set; }
    }
}

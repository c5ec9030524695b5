/*
 * XML message for one pack, with its code, reason text, from and to values, and identifier as
 * attributes.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class PackMessageDTO
    {
        [XmlAttribute("UniqueCode")]
        public string UniqueCode { get; set; }

        [XmlAttribute("ReasonText")]
        public string ReasonText { get; set; }

        [XmlAttribute("From")]
        public string From { get; set; }

        [XmlAttribute("To")]
        public string To { get; set; }

        [XmlAttribute("Identifier")]
        public string Identifier { get; set; }

        /// <summary>
        /// Written as repeated Reason elements with no wrapping element; nothing creates the list
        /// in this class.
        /// </summary>
        [XmlElement("Reason")]
        public List<string> Reasons { get; set; }

    }
}

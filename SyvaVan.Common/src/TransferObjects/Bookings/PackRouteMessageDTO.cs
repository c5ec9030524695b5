/*
 * XML form of one route step for a pack: schedule, route and site ids, and a transfer point code
 * as attributes, and the expected start as an element.
 */
using System;
using System.Xml.Serialization;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class PackRouteMessageDTO
    {
        [XmlAttribute("ScheduleId")]
        public Guid ScheduleId { get; set; }

        [XmlAttribute("RouteId")]
        public Guid RouteId { get; set; }

        /// <summary>
        /// XmlIgnore keeps XmlSerializer off this value; ExpectedStartDateForXml carries it.
        /// </summary>
        [XmlIgnore]
        public DateTimeOffset ExpectedStartDate { get; set; }

        /// <summary>
        /// The "o" format keeps the offset; Parse restores it on read and throws on text it cannot
        /// read.
        /// </summary>
        [XmlElement("ExpectedStartDate")]
        public string ExpectedStartDateForXml { get { return ExpectedStartDate.ToString("o"); } set { ExpectedStartDate = DateTimeOffset.Parse(value); } }

        [XmlAttribute("SiteLocationId")]
        public Guid SiteLocationId { get; set; }

        [XmlAttribute("TransferPointCode")]
        public string TransferPointCode { get; set; }
    }
}

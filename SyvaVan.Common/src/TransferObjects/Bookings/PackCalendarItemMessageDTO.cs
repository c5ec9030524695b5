/*
 * XML message form of one pack's calendar entry for XmlSerializer. Each DateTimeOffset is marked
 * XmlIgnore and is written and read through a paired string property. Identifier, unique code and
 * availability status are attributes, while concession types, routes and the time fields are child
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class PackCalendarItemMessageDTO
    {
        /// <summary>
        /// Starts ConcessionTypes empty; ToSSDRoutes gets no list here, so it stays null unless
        /// set.
        /// </summary>
        public PackCalendarItemMessageDTO()
        {
            this.ConcessionTypes = new List<string>();
        }

        [XmlAttribute("Identifier")]
        public string Identifier { get; set; }

        /// <summary>
        /// Written as the UniqueCode attribute, not under the property's own name.
        /// </summary>
        [XmlAttribute("UniqueCode")]
        public string PackUniqueCode { get; set; }
        
        /// <summary>
        /// XmlIgnore keeps XmlSerializer off the raw DateTimeOffset; StartTimeForXml carries it
        /// instead, and each other time below does the same.
        /// </summary>
        [XmlIgnore]
        public DateTimeOffset StartTime { get; set; }
        
        [XmlIgnore]
        public DateTimeOffset EndTime { get; set; }

        [XmlAttribute("AvailabilityStatus")]
        public string AvailabilityStatus { get; set; }

        [XmlIgnore]
        public DateTimeOffset ArrivalAtSSDDeadline { get; set; }

        [XmlIgnore]
        public DateTimeOffset DepartureFromSSDDeadline { get; set; }

        [XmlIgnore]
        public DateTimeOffset AutoclaveDeadline { get; set; }

        [XmlIgnore]
        public DateTimeOffset IAPDeadline { get; set; }

        [XmlIgnore]
        public DateTimeOffset WashDeadline { get; set; }

        /// <summary>
        /// XmlElement on a list writes one ConcessionType element per entry with no wrapping
        /// element.
        /// </summary>
        [XmlElement("ConcessionType")]
        public List<string> ConcessionTypes { get; set; }

        /// <summary>
        /// Written as repeated ToSSDRoute elements, one per route.
        /// </summary>
        [XmlElement("ToSSDRoute")]
        public List<PackRouteMessageDTO> ToSSDRoutes { get; set; }

        /// <summary>
        /// A single element; a null value writes no element.
        /// </summary>
        [XmlElement("ToHospitalRoute")]
        public PackRouteMessageDTO ToHospitalRoute { get; set; }

        /// <summary>
        /// The "o" round-trip format keeps the offset, so Parse restores the same instant and
        /// offset. If the element is missing the setter is never called and StartTime stays at its
        /// default, and text that does not parse throws. The five properties below work the same
        /// way.
        /// </summary>
        [XmlElement("StartTime")]
        public string StartTimeForXml { get { return StartTime.ToString("o"); } set { StartTime = DateTimeOffset.Parse(value); } }

        [XmlElement("EndTime")]
        public string EndTimeForXml { get { return EndTime.ToString("o"); } set { EndTime = DateTimeOffset.Parse(value); } }

        [XmlElement("ArrivalAtSSDDeadline")]
        public string ArrivalAtSSDDeadlineForXml { get { return ArrivalAtSSDDeadline.ToString("o"); } set { ArrivalAtSSDDeadline = DateTimeOffset.Parse(value); } }

        [XmlElement("DepartureFromSSDDeadline")]
        public string DepartureFromSSDDeadlineForXml { get { return DepartureFromSSDDeadline.ToString("o"); } set { DepartureFromSSDDeadline = DateTimeOffset.Parse(value); } }

        [XmlElement("AutoclaveDeadline")]
        public string AutoclaveDeadlineForXml { get { return AutoclaveDeadline.ToString("o"); } set { AutoclaveDeadline = DateTimeOffset.Parse(value); } }

        [XmlElement("IAPDeadline")]
        public string IAPDeadlineForXml { get { return IAPDeadline.ToString("o"); } set { IAPDeadline = DateTimeOffset.Parse(value); } }

        [XmlElement("WashDeadline")]
        public string WashDeadlineForXml { get { return WashDeadline.ToString("o"); } set { WashDeadline = DateTimeOffset.Parse(value); } }
    }
}

/*
 * Maps a booking message to and from XML with XmlSerializer, using root element Booking. Scalar
 * fields become attributes. Pack calendar items, procedures, unavailable packs, consultant
 * preference ids, the processing queue name and the start and end times become child elements. The
 * serializer skips the two DateTimeOffset times and reads and writes them through string proxy
 * properties in round-trip format.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    [XmlRoot(ElementName = "Booking")]
    public class BookingCalendarItemMessageDTO
    {
        /// <summary>
        /// Starts three of the four lists empty so items can be added at once; UnavailablePacks
        /// stays null until it is assigned.
        /// </summary>
        public BookingCalendarItemMessageDTO()
        {
            this.PackCalendarItems = new List<PackCalendarItemMessageDTO>();
            this.BookingProcedures = new List<BookingProcedureMessageDTO>();
            this.ConsultantPreferenceIds = new List<Guid>();
        }

        [XmlAttribute(AttributeName = "Reference")]
        public string Reference { get; set; }

        [XmlAttribute(AttributeName = "BookingStatus")]
        public string BookingStatus { get; set; }

        [XmlAttribute(AttributeName = "AvailabilityStatus")]
        public string AvailabilityStatus { get; set; }

        /// <summary>
        /// The serializer skips this property; StartTimeForXml carries its value in the XML
        /// instead.
        /// </summary>
        [XmlIgnore]
        public DateTimeOffset StartTime { get; set; }

        [XmlIgnore]
        public DateTimeOffset EndTime { get; set; }

        [XmlAttribute(AttributeName = "ConsultantGmcRef")]
        public string ConsultantGMCRef { get; set; }

        [XmlAttribute(AttributeName = "HospitalRef")]
        public string HospitalRef { get; set; }

        [XmlAttribute(AttributeName = "Comments")]
        public string Comments { get; set; }

        [XmlAttribute(AttributeName = "PatientId")]
        public string PatientId { get; set; }

        /// <summary>
        /// XmlElement on a list writes each item as its own repeated PackCalendarItem element
        /// directly under Booking, with no wrapping list element; the other lists below follow the
        /// same pattern.
        /// </summary>
        [XmlElement(ElementName = "PackCalendarItem")]
        public List<PackCalendarItemMessageDTO> PackCalendarItems { get; set; }

        [XmlElement(ElementName = "Procedure")]
        public List<BookingProcedureMessageDTO> BookingProcedures { get; set; }

        [XmlElement(ElementName = "UnavailablePack")]
        public List<PackMessageDTO> UnavailablePacks { get; set; }

        [XmlElement(ElementName = "ConsultantPreferenceId")]
        public List<Guid> ConsultantPreferenceIds { get; set; }

        [XmlElement(ElementName = "ServiceBusProcessingQueue")]
        public string ServiceBusProcessingQueue { get; set; }

        /// <summary>
        /// Writes StartTime in the "o" round-trip format, which keeps the offset and seven
        /// fractional-second digits, and parses it back on read. If the element is absent, the
        /// setter never runs and StartTime keeps its default. Malformed text makes
        /// DateTimeOffset.Parse throw, so deserialization fails.
        /// </summary>
        [XmlElement(ElementName = "StartTime")]
        public string StartTimeForXml
        {
            get => StartTime.ToString("o");
            set => StartTime = DateTimeOffset.Parse(value);
        }

        [XmlElement(ElementName = "EndTime")]
        public string EndTimeForXml
        {
            get => EndTime.ToString("o");
            set => EndTime = DateTimeOffset.Parse(value);
        }

        [XmlAttribute(AttributeName = "FullLog")]
        public string FullLog { get; set; }

        [XmlAttribute(AttributeName = "ReasonFromCalculator")]
        public string ReasonFromCalculator { get; set; }

        /// <summary>
        /// Written as a numeric attribute; the type is a plain int, so any integer round-trips.
        /// </summary>
        [XmlAttribute(AttributeName = "RecalculationReasonType")]
        public int RecalculationReasonType { get; set; }
    }
}

/*
 * Writes one procedure code as the Code attribute of a booking message's Procedure element.
 */
using System.Xml.Serialization;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class BookingProcedureMessageDTO
    {
        [XmlAttribute(AttributeName = "Code")]
        public string ProcedureCode { get; set; }
    }
}

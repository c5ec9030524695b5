/*
 * Describes a failed booking message as the XML element ProcessError, with every field written as
 * an attribute, including the stack trace and original message body.
 */
using System;
using System.Xml.Serialization;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    [XmlRoot(ElementName = "ProcessError")]
    public class BookingFailedMessageDTO
    {
        [XmlAttribute(AttributeName = "ErrorMessage")]
        public String ErrorMessage { get; set; }

        [XmlAttribute(AttributeName = "StackTrace")]
        public String StackTrace { get; set; }

        [XmlAttribute(AttributeName = "BookingReference")]
        public String BookingReference { get; set; }

        [XmlAttribute(AttributeName = "SourceQueueName")]
        public String SourceQueueName { get; set; }

        [XmlAttribute(AttributeName = "MessageId")]
        public String MessageId { get; set; }

        /// <summary>
        /// Being an attribute, any markup characters in the body are escaped rather than nested as
        /// XML.
        /// </summary>
        [XmlAttribute(AttributeName = "MessageBody")]
        public String MessageBody { get; set; }

        [XmlAttribute(AttributeName = "HessdaReference")]
        public String HessdaReference { get; set; }
    }
}

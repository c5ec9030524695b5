/*
 * Holds the data for an email about an unknown transfer point code. Item codes are grouped per
 * trolley in SerializableTrolley entries, and a separate ItemCodes list sits alongside them. The
 * email data also includes the operation text and the hospital and operator names.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class UnknownTransferPointEmailDTO
    {
        public string TransferPointCode { get; set; }

        /// <summary>
        /// XmlSerializer writes this list as an Elements element with one Element child per
        /// SerializableTrolley, instead of the property and type names.
        /// </summary>
        [XmlArray(ElementName = "Elements")]
        [XmlArrayItem(ElementName = "Element")]
        public List<SerializableTrolley> TrolleysAndItemCodes { get; set; }

        public List<string> ItemCodes { get; set; }

        public string OperationText { get; set; }
        public string HospitalName { get; set; }
        public string OperatorName { get; set; }
    }

    [System.Serializable]
    public class SerializableTrolley
    {
        public string TrolleyCode { get; set; }
        public List<string> Items { get; set; }
    }
}

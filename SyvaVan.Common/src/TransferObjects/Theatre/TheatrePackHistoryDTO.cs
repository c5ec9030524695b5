/*
 * One history entry for a pack: its creation time, the operator's name, a status and extra
 * information, all as plain text apart from the date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatrePackHistoryDTO : TransferObject
    {
        public DateTime CreationDate { get; set; }
        public string OperatorName { get; set; }
        public string Status { get; set; }
        public string AdditionalInformation { get; set; }
    }
}

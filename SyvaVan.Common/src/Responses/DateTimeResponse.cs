/*
 * Returns one date and time value with the shared status fields.
 */
using System;
using Agatha.Common;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses
{
    public class DateTimeResponse : CustomResponse
    {
        public DateTime DateTime { get; set; }
    }
}

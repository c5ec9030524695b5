/*
 * Groups a list of bedside-clean pack entries. Each entry gives a lot number, a quantity and an
 * optional load time, and the entry class is not sealed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreBedsideCleanDTO : TransferObject
    {
        public List<TheatreBedsideCleanPackDTO> BedsideCleanPacks { get; set; }
    }

    public class TheatreBedsideCleanPackDTO : TransferObject
    {
        public DateTime? DateTimeLoaded { get; set; }
        public int LotNumber { get; set; }
        public int Quantity { get; set; }
    }
}

/*
 * Carries a cycle update: the result text, the unloading operator's id and password, notes, an
 * extra-process flag, and the release profile for each chamber.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.External
{
    public class IprUpdateCycleDTO : TransferObject
    {
        public string Result { get; set; }

        public Guid UnloadingIPROperatorId { get; set; }

        public string UnloadingIPROperatorPassword { get; set; }

        public string Notes { get; set; }

        public bool IsExtraProcess { get; set; }

        public IList<IprUpdateCycleChamberDTO> Chambers { get; set; }
    }
}

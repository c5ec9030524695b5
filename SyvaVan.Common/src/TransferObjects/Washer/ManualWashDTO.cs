/*
 * Groups the packs and trolleys selected for manual washing.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using System.Collections.Generic;
    using TransferObjects.Admin;
    using TransferObjects.Despatch;
    using TransferObjects.Inventory;

    public sealed class ManualWashDTO : TransferObject
    {
        /// <summary>
        /// Both lists start empty so callers can add items straight away. Setters can still replace
        /// them, including with null.
        /// </summary>
        public ManualWashDTO()
        {
            this.Packs = new List<ManualWashPackDTO>();
            this.Trollies = new List<ManualWashTrolleyDTO>();
        }

        public IList<ManualWashPackDTO> Packs { get; set; }

        public IList<ManualWashTrolleyDTO> Trollies { get; set; }
    }
}

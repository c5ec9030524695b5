/*
 * Extends a licence with its active state, creation date, assigned workstation name and
 * multi-workstation quantity.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Core
{
    public class LicenceHeaderDTO : LicenceDTO
    {
        #region Properties

        public bool IsActive { get; set; }

        public DateTime CreationDate { get; set; }

        public string AssignedToWorkstation { get; set; }

        public int MultiWorkstationQuantity { get; set; }

        #endregion
    }
}

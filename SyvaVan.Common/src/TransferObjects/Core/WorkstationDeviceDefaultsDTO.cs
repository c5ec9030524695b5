/*
 * Holds optional default login, hospital and transfer point identifiers and a phone number for a
 * device.
 */
using System;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public class WorkstationDeviceDefaultsDTO : TransferObject
    {
        #region Properties

        public Guid? LoginId { get; set; }

        public Guid? HospitalId { get; set; }

        public Guid? TransferPointId { get; set; }

        public string PhoneNumber { get; set; }

        #endregion
    }
}

/*
 * Describes a device by name, model, operating system, unique code, serial number, phone number
 * and version text, all plain strings that stay null unless set.
 */
using System;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public class WorkstationDeviceDTO : TransferObject
    {
        #region Properties

        public string DeviceName { get; set; }

        public string Model { get; set; }

        public string OperatingSystem { get; set; }

        public string DeviceUniqueCode { get; set; }

        public string SerialNumber { get; set; }

        public string PhoneNumber { get; set; }

        public string VersionNo { get; set; }

        #endregion
    }
}

/*
 * Holds a licence key string with flags for short keys and multi-workstation licences.
 */
using System;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public class LicenceDTO : TransferObject
    {
        #region Properties

        public String LicenceKey { get; set; }

        public bool IsShortKey { get; set; }

        public bool IsMultiWorkstationLicence { get; set; }

        #endregion
    }
}

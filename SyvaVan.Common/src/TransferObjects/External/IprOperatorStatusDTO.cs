/*
 * Reports an operator's standing for a machine: whether a password is needed, the permission names
 * and release permissions held, and whether the machine type is permitted.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.External
{
    public class IprOperatorStatusDTO : TransferObject
    {
        public bool IsPasswordRequired { get; set; }
        public IList<String> Permissions { get; set; }
        public IList<IprReleasePermissionEnum> ReleasePermissions { get; set; }
        public Boolean HasPermissionForMachineType { get; set; }
    }
}

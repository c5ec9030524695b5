/*
 * Holds a message text and the identifier of the module it belongs to.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class ModuleMessageDTO : VersionedObject
    {
        #region Properties

        public string Message { get; set; }
        public Guid ModuleId { get; set; }

        #endregion
    }
}

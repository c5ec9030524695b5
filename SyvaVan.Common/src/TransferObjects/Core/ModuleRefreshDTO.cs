/*
 * Bundles two cache version identifiers with a module message and a broadcast message; both
 * messages are null unless set.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class ModuleRefreshDTO : TransferObject
    {
        #region Properties

        public Guid CacheSettingVersion { get; set; }

        public Guid CacheLookupVersion { get; set; }

        public ModuleMessageDTO ModuleMessage { get; set; }

        public String BroadcastMessage { get; set; }

        #endregion
    }
}

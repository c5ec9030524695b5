/*
 * Adds a pack count and a unique code to the despatch store location fields.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public sealed class DespatchStoreLocationHeaderDTO : DespatchStoreLocationDTO
    {
        #region [+Properties: Misc]

        public Int32 NumberOfPacks { get; set; }
        public String UniqueCode { get; set; }
        #endregion
    }
}

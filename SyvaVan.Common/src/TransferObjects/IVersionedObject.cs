/*
 * Active transfer objects that also carry a byte-array version and a last update time.
 */
using System;

namespace SyvaVan.Common.TransferObjects
{
    public interface IVersionedObject : IActivatableObject
    {
        byte[] Version { get; set; }
        DateTime LastUpdateDate { get; set; }
    }
}

/*
 * Active-flag transfer object that also carries a version byte array and a last-update timestamp.
 */
namespace SyvaVan.Common.TransferObjects
{
    using System;

    public abstract class VersionedObject : ActivatableObject, IVersionedObject
    {
        public byte[] Version
        {
            get;
            set;
        }

        public DateTime LastUpdateDate
        {
            get;
            set;
        }
    }
}

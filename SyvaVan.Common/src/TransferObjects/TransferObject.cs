/*
 * Root of the transfer objects. Each one gets a Guid Id, and equality, hashing and ToString all
 * depend on that Id alone.
 */
namespace SyvaVan.Common.TransferObjects
{
    using System;

    public abstract class TransferObject : ITransferObject
    {
        public Guid Id
        {
            get;
            set;
        }

        public bool Equals(ITransferObject other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Only Id is compared, so objects of different concrete types with the same Id count
            // as equal.
            return other.Id.Equals(this.Id);
        }

        public override int GetHashCode()
        {
            // Hashing on Id keeps it consistent with Equals, so sets and dictionaries behave
            // correctly as long as Id does not change while the object is stored.
            return this.Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Any object that is not an ITransferObject becomes null here and so compares unequal.
            return this.Equals(obj as ITransferObject);
        }

        public override string ToString()
        {
            return this.Id.ToString();
        }
    }
}

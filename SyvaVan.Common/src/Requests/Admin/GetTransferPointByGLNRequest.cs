/*
 * Request that looks up a transfer point by a GLN string, with value equality based on GLN alone.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetTransferPointByGLNRequest : CustomRequest
    {
      
        public string GLN { get; set; }
    


        #region Equality members

        /// <summary>
        /// Two requests are equal when their GLN strings are equal; two null GLNs also count as
        /// equal.
        /// </summary>
        public bool Equals(GetTransferPointByGLNRequest other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other.GLN, GLN);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type check, so an object of any other type is never equal.
            if (obj.GetType() != typeof(GetTransferPointByGLNRequest)) return false;
            return Equals((GetTransferPointByGLNRequest)obj);
        }

        public override int GetHashCode()
        {
            // A null GLN hashes to 0; GLN is settable, so it must not change while the request is
            // used as a hash key.
            return GLN != null ? GLN.GetHashCode() : 0;
           
        }
        #endregion
    }
}

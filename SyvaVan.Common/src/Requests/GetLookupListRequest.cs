using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests
{
    /// <summary>
    /// Base for lookup list fetches; each subclass names its list through LookupType.
    /// </summary>
    public abstract class GetLookupListRequest : GetEntityListRequest
    {
        public abstract LookupTypeEnum LookupType { get; }

        #region Equality members

        /// <summary>
        /// Lookup lists are cached on the client and a new request is built for each fetch, so two
        /// requests for the same list and the same inactive-records choice count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            GetLookupListRequest other = (GetLookupListRequest)obj;
            return other.LookupType == LookupType && other.IncludeInactiveRecords == IncludeInactiveRecords;
        }

        public override int GetHashCode()
        {
            return (LookupType.GetHashCode() * 397) ^ IncludeInactiveRecords.GetHashCode();
        }

        #endregion
    }
}

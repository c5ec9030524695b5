// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.IRegionCollection.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// The regions of a region manager, by name; raises CollectionChanged when a region is added or
    /// removed.
    /// </summary>
    public interface IRegionCollection : IEnumerable<IRegion>, INotifyCollectionChanged
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);

        bool Remove(string regionName);

        bool ContainsRegionWithName(string regionName);
    }
}

// Replacement for the region collection inside Prism 4.1's RegionManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Keeps regions in the order added, unique by non-null name, sets each one's RegionManager on
    /// add and clears it on remove, and lets pending XAML regions register before each lookup or
    /// enumeration.
    /// </summary>
    internal sealed class RegionCollection : IRegionCollection
    {
        private readonly List<IRegion> regions = new List<IRegion>();
        private readonly IRegionManager regionManager;

        public RegionCollection(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Throws KeyNotFoundException when there is no region of that name.
        /// </summary>
        public IRegion this[string regionName]
        {
            get
            {
                RegionManager.UpdateRegions();
                var region = this.GetRegionByName(regionName);
                if (region == null)
                {
                    throw new KeyNotFoundException(string.Format("The region manager does not contain the region '{0}'.", regionName));
                }

                return region;
            }
        }

        /// <summary>
        /// Names are unique: adding a region whose name is taken throws.
        /// </summary>
        public void Add(IRegion region)
        {
            if (region == null)
            {
                throw new ArgumentNullException("region");
            }

            if (region.Name == null)
            {
                throw new InvalidOperationException("A region needs a name to be added to a region manager.");
            }

            if (this.GetRegionByName(region.Name) != null)
            {
                throw new ArgumentException(string.Format("A region named '{0}' is already registered.", region.Name));
            }

            this.regions.Add(region);
            region.RegionManager = this.regionManager;
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, region, this.regions.Count - 1));
        }

        public bool Remove(string regionName)
        {
            var region = this.GetRegionByName(regionName);
            if (region == null)
            {
                return false;
            }

            var index = this.regions.IndexOf(region);
            this.regions.RemoveAt(index);
            region.RegionManager = null;
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, region, index));
            return true;
        }

        public bool ContainsRegionWithName(string regionName)
        {
            RegionManager.UpdateRegions();
            return this.GetRegionByName(regionName) != null;
        }

        public IEnumerator<IRegion> GetEnumerator()
        {
            RegionManager.UpdateRegions();
            return this.regions.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private IRegion GetRegionByName(string regionName)
        {
            return this.regions.FirstOrDefault(r => r.Name == regionName);
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = this.CollectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}

// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.ViewsCollection: a read-only view of a
// region's list of views, enumerated in ViewSortHint order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Microsoft.Practices.Prism.Regions
{
    internal sealed class ViewsCollection : IViewsCollection
    {
        private readonly List<object> source;

        public ViewsCollection(List<object> source)
        {
            this.source = source;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool Contains(object value)
        {
            return this.source.Contains(value);
        }

        /// <summary>
        /// A snapshot ordered by the views' ViewSortHint (ordinal; views without a hint first,
        /// otherwise in the order they were added).
        /// </summary>
        public IEnumerator<object> GetEnumerator()
        {
            return this.source.OrderBy(GetSortHint, StringComparer.Ordinal).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        internal void OnChanged()
        {
            var handler = this.CollectionChanged;
            if (handler != null)
            {
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        private static string GetSortHint(object view)
        {
            var hint = (ViewSortHintAttribute)Attribute.GetCustomAttribute(view.GetType(), typeof(ViewSortHintAttribute), true);
            return hint == null ? null : hint.Hint;
        }
    }
}

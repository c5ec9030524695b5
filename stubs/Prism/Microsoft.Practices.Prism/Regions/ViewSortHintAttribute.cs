// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.ViewSortHintAttribute.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Orders a view among the views of its region by ordinal comparison of the hints.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint)
        {
            this.Hint = hint;
        }

        public string Hint { get; private set; }
    }
}

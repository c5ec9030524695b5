using System;

namespace SyvaVan.Common.DTOAttributes
{
    /// <summary>
    /// Marks a transfer object property that refers to another transfer object; IsFull says
    /// whether the full object is carried or only its header.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class NavigationPropertyAttribute : Attribute
    {
        public bool IsFull { get; set; }
    }
}

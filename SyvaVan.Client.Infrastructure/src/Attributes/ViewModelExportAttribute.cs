using System;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// Put on a view model's interface: every class implementing the interface is exported to MEF
    /// under it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public sealed class ViewModelExportAttribute : InheritedExportAttribute
    {
        public ViewModelExportAttribute(Type contractType)
            : base(contractType)
        {
        }
    }
}

/*
 * Exposes the product type text and the include-inactive flag of a product type filter as bindable
 * properties for its popup. Both write straight through to the inherited Filter object and raise
 * change notification only when the value actually changes. Title gives the popup a fixed caption.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// Registered with MEF under its interface; no importing constructor is declared, so MEF uses
    /// the implicit parameterless one.
    /// </summary>
    [Export(typeof(ITheatreProductTypeFilterViewModel))]
    public class TheatreProductTypeFilterViewModel : EditFilterSearchViewModel<TheatreProductTypeFilterDTO>,
        ITheatreProductTypeFilterViewModel
    {
        #region View Interface

        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public string ProductType
        {
            get { return Filter.ProductType; }
            set
            {
                // Skipping equal values avoids raising PropertyChanged for a no-op edit.
                if (Filter.ProductType != value)
                {
                    Filter.ProductType = value;
                    RaisePropertyChanged(() => ProductType);
                }
            }
        }

        #endregion

        #region Properties

        public string Title
        {
            get
            {
                return "Theatre Product Type Filter";
            }
        }

        #endregion
    }
}

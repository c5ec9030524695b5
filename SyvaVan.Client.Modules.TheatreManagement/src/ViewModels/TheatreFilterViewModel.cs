/*
 * Exposes a theatre filter's name and include-inactive flag as bindable properties for a filter
 * screen. Each property reads and writes straight through to the inherited Filter object, so the
 * view edits that object directly and there is no separate copy to sync back.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// Registered with MEF under its interface, so consumers resolve it as ITheatreFilterViewModel
    /// rather than the concrete type.
    /// </summary>
    [Export(typeof(ITheatreFilterViewModel))]
    public class TheatreFilterViewModel : EditFilterSearchViewModel<TheatreFilterDTO>,
        ITheatreFilterViewModel
    {
        [ImportingConstructor]
        public TheatreFilterViewModel()
        {
            
        }

        public string Title
        {
            get
            {
                return "Theatre Filter";
            }
        }

        #region Properties

        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                // Only a real change updates Filter and raises PropertyChanged, so setting the
                // same value again does not notify bindings.
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public string Name
        {
            get { return Filter.Name; }
            set
            {
                if (Filter.Name != value)
                {
                    Filter.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        #endregion
    }
}

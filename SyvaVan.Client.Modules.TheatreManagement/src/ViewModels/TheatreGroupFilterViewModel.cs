/*
 * Holds the search criteria for theatre groups. IncludeInactive and Name write straight to the
 * inherited Filter DTO and raise a change notice only on a real change. Title gives the filter
 * popup a fixed caption.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// Filter for Theatre Group
    /// </summary>
    [Export(typeof(ITheatreGroupFilterViewModel))]
    public class TheatreGroupFilterViewModel
        : EditFilterSearchViewModel
        <
            TheatreGroupFilterDTO
        >,
        ITheatreGroupFilterViewModel
    {
        /// <summary>
        /// Needs no injected dependencies; all state lives in the inherited Filter.
        /// </summary>
        [ImportingConstructor]
        public TheatreGroupFilterViewModel()
        {
        }


        public string Title
        {
            get { return "Theatre Group Filter"; }
        }

        /// <summary>
        /// Gets / sets the IncludeInactive flag
        /// </summary>
        public bool IncludeInactive
        {
            // Filter must be non-null before the view binds, because the getter dereferences it
            // directly.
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

        /// <summary>
        /// Gets / sets the Name property
        /// </summary>
        public string Name
        {
            get { return Filter.Name; }
            set
            {
                // String comparison is by value, so rebinding the same name raises no notice.
                if (Filter.Name != value)
                {
                    Filter.Name = value;
                    RaisePropertyChanged(() => Name);
                }

            }
        }
    }
}

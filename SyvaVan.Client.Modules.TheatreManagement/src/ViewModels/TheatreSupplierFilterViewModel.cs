/*
 * Holds the search criteria for theatre suppliers. Name maps to Filter.Name, and IncludeInactive
 * is a nullable flag mapped to Filter.IncludeTheatreInactive. A change notice is raised only on a
 * real change, and Title gives the popup a fixed caption.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// Filter for Theatre Supplier
    /// </summary>
    [Export(typeof(ITheatreSupplierFilterViewModel))]
    public class TheatreSupplierFilterViewModel
        : EditFilterSearchViewModel
        <
            SupplierFilterDTO
        >,
        ITheatreSupplierFilterViewModel
    {
        /// <summary>
        /// Gets / sets the IncludeInactive flag
        /// </summary>
        public bool? IncludeInactive
        {
            // Null means the flag is unset; TheatreSupplierManagementViewModel turns a null into
            // false before searching.
            get { return Filter.IncludeTheatreInactive; }
            set
            {
                // Nullable comparison: null to null raises nothing, while null to false counts as
                // a change and raises a notice.
                if (Filter.IncludeTheatreInactive != value)
                {
                    Filter.IncludeTheatreInactive = value;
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
                if (Filter.Name != value)
                {
                    Filter.Name = value;
                    RaisePropertyChanged(() => Name);
                }

            }
        }

        public string Title
        {
            get { return "Theatre Supplier Filter"; }
        }


    }
}

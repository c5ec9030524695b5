/*
 * Backs the theatre-user filter popup by exposing IncludeInactive and Name from the inherited
 * TheatreUserFilterDTO Filter as bindable properties. Each setter writes straight into Filter and
 * raises change notification only when the value differs.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    [Export(typeof(ITheatreUserFilterViewModel))]
    public class TheatreUserFilterViewModel : EditFilterSearchViewModel<TheatreUserFilterDTO>, ITheatreUserFilterViewModel
    {
        [ImportingConstructor]
        public TheatreUserFilterViewModel()
        {
        }
        
        public string Title => "Theatre User Filter";

        /// <summary>
        /// Writes go straight into Filter, so whatever object the base class holds in Filter sees
        /// the change immediately.
        /// </summary>
        public bool IncludeInactive
        {
            get => Filter.IncludeInactive;
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public string Name
        {
            get => Filter.Name;
            set
            {
                if (Filter.Name != value)
                {
                    Filter.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

    }
}

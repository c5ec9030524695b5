/*
 * Holds the search criteria for theatre stock groups. Each property writes through to the
 * TheatreItemGroupFilterDTO held by the base class and raises a change notification only when the
 * value actually differs.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(ITheatreItemGroupFilterViewModel))]
    public class TheatreItemGroupFilterViewModel : EditFilterSearchViewModel<TheatreItemGroupFilterDTO>, ITheatreItemGroupFilterViewModel
    {
        [ImportingConstructor]
        public TheatreItemGroupFilterViewModel()
        { }

        public string Title => "Theatre Stock Groups Filter";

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

        /// <summary>
        /// As with the other setters, assigning an equal string raises no event.
        /// </summary>
        public string Description
        {
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Exposed under a different name from the DTO field: it is the filter's PageSize, the
        /// number of rows per results page.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }
    }
}

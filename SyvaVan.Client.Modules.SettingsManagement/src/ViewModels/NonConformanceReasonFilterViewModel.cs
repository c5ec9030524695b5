/*
 * Exposes a non-conformance reason filter through its MEF interface export and turns the filter's
 * IncludeInactive flag into a bindable property that announces its own changes.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(INonConformanceReasonFilterViewModel))]
    public class NonConformanceReasonFilterViewModel : EditFilterSearchViewModel<NonConformanceReasonFilterDTO>,
        INonConformanceReasonFilterViewModel
    {
        [ImportingConstructor]
        public NonConformanceReasonFilterViewModel()
        {
            
        }

        public string Title
        {
            get { return "Active Filter"; }
        }

        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                // A change notice goes out only when the value really changes, so setting the same
                // value again does not make bound views refresh.
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }
    }
}

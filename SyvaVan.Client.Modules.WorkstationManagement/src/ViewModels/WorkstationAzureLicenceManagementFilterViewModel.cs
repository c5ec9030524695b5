/*
 * Holds the filter settings for an Azure licence list. Two flags write straight through to the
 * Filter DTO that the base class supplies, and a fixed Title labels the view.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    /// <summary>
    /// MEF exports this class under its interface contract and builds it with the parameterless
    /// constructor marked below.
    /// </summary>
    [Export(typeof(IWorkstationAzureLicenceManagementFilterViewModel))]
    public class WorkstationAzureLicenceManagementFilterViewModel : EditFilterSearchViewModel<LicenceFilterDTO>, IWorkstationAzureLicenceManagementFilterViewModel
    {
        [ImportingConstructor]
        public WorkstationAzureLicenceManagementFilterViewModel() : base()
        {
            
        }


        public string Title
        {
            get
            {
                return "Azure Licence Filter";
            }
        }

        public bool IncludeInactive
        {
            get
            {
                return Filter.IncludeInactive;
            }
            set
            {
                // Writes only when the value actually changes, so setting the same value again
                // raises no notification.
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public bool ExcludeAssigned
        {
            get
            {
                return Filter.ExcludeAssigned;
            }
            set
            {
                if (Filter.ExcludeAssigned != value)
                {
                    Filter.ExcludeAssigned = value;
                    RaisePropertyChanged(() => ExcludeAssigned);
                }
            }
        }
    }
}

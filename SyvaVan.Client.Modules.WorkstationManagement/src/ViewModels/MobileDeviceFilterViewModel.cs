/*
 * A filter view model for searching mobile devices. It exposes two flags that pass straight
 * through to the shared WorkstationDeviceFilterDTO and notify only on a real change.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    [Export(typeof(IMobileDeviceFilterViewModel))]
    public class MobileDeviceFilterViewModel
        : EditFilterSearchViewModel<WorkstationDeviceFilterDTO>, IMobileDeviceFilterViewModel
    {
        #region Properties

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
        /// Because this flag is nullable it has three states, and null leaves the
        /// authentication-pending state unset in the filter.
        /// </summary>
        public bool? IsAuthenticationPending
        {
            get { return Filter.IsAuthenticationPending; }
            set
            {
                if (Filter.IsAuthenticationPending != value)
                {
                    Filter.IsAuthenticationPending = value;
                    RaisePropertyChanged(() => IsAuthenticationPending);
                }
            }
        }
        #endregion

        /// <summary>
        /// A fixed caption for the filter view.
        /// </summary>
        public string Title => "Mobile Device Filter";
    }
}

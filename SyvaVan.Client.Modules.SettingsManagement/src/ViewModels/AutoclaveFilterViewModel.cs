/*
 * Gives the autoclave filter view its inactive, out-of-service and name criteria. Each one is
 * written straight into the AutoclaveFilterDTO held as Filter by the EditFilterSearchViewModel
 * base, and PropertyChanged is raised only when a value actually changes, so repeated identical
 * input fires no notification.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System.ComponentModel.Composition;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Autoclave;

    /// <summary>
    /// Exported through MEF under its interface so the filter view can be composed with it.
    /// </summary>
    [Export(typeof(IAutoclaveFilterViewModel))]
    public class AutoclaveFilterViewModel : EditFilterSearchViewModel<AutoclaveFilterDTO>, IAutoclaveFilterViewModel
    {
        public bool IncludeInactive
        {
            get { return this.Filter.IncludeInactive; }
            set
            {
                if (this.Filter.IncludeInactive != value)
                {
                    this.Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public bool OutOfService
        {
            get { return this.Filter.OutOfService; }
            set
            {
                if (this.Filter.OutOfService != value)
                {
                    this.Filter.OutOfService = value;
                    RaisePropertyChanged(() => OutOfService);
                }
            }
        }

        public string Name
        {
            get { return this.Filter.Name; }
            set
            {
                if (this.Filter.Name != value)
                {

                    this.Filter.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public string Title
        {
            // A fixed caption that raises no change notification.
            get { return "Autoclave Filter"; }
        }
    }
}

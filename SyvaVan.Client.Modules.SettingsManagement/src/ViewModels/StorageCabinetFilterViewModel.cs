/*
 * Gives the storage cabinet filter view its inactive, out-of-service and name criteria. Each one
 * is stored directly in the StorageCabinetFilterDTO held as Filter by the
 * EditFilterSearchViewModel base, and PropertyChanged is raised only when the new value differs.
 * The title is a fixed caption.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System.ComponentModel.Composition;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.StorageCabinet;

    /// <summary>
    /// Exported through MEF under its interface so the filter view can be composed with it.
    /// </summary>
    [Export(typeof(IStorageCabinetFilterViewModel))]
    public class StorageCabinetFilterViewModel : EditFilterSearchViewModel<StorageCabinetFilterDTO>, IStorageCabinetFilterViewModel
    {
        #region Properties

        public string Title
        {
            get
            {
                // Constant text, so no change notification is ever needed for it.
                return "Storage Cabinet Filter";
            }
        }

        public bool IncludeInactive
        {
            get { return this.Filter.IncludeInactive; }
            set
            {
                if(this.Filter.IncludeInactive != value)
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
                if(this.Filter.Name != value)
                {

                    this.Filter.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }
        #endregion Properties
    }
}

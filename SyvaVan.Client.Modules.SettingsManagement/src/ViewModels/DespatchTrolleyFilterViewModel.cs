using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Represents the View Model for the despatch trolley filter control.
    /// </summary>
    [Export(typeof(IDespatchTrolleyFilterViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DespatchTrolleyFilterViewModel : EditFilterSearchViewModel<TrolleyFilterDTO>, IDespatchTrolleyFilterViewModel
    {
        /// <summary>
        /// Gets or Sets whether to include inactive items.
        /// </summary>
        public bool IncludeInactive
        {
            // Both properties read and write the shared Filter object directly; changes here are
            // seen by whatever search uses that filter, without any copy.
            get { return this.Filter.IncludeInactive; }
            set
            {
                // Notification is raised only on an actual change, so setting the same value again
                // causes no rebinding.
                if (this.Filter.IncludeInactive != value)
                {
                    this.Filter.IncludeInactive = value;
                    this.RaisePropertyChanged(() => this.IncludeInactive);
                }
            }
        }

        /// <summary>
        /// Gets or Sets the description of the trolley.
        /// </summary>
        public string Description
        {
            get { return this.Filter.Description; }
            set
            {
                if (this.Filter.Description != value)
                {
                    this.Filter.Description = value;
                    this.RaisePropertyChanged(() => this.Description);
                }
            }
        }

        /// <summary>
        /// A fixed title, given as a plain property rather than an override.
        /// </summary>
        public string Title
        {
            get { return "Despatch Trolley Filter"; }
        }

        public DespatchTrolleyFilterViewModel()
        {
        }
    }
}

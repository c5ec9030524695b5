/*
 * Exposes supplier search criteria as bindable properties for a filter view. Every property reads
 * and writes one field of the inherited Filter, so the filter object is the single store of the
 * values. Setters compare the incoming value with the stored one and raise PropertyChanged only on
 * a real change. Two criteria are nullable, so they can also be left unset. The view model is
 * exported through MEF under ISupplierFilterViewModel.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System.ComponentModel.Composition;

    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Client.Infrastructure.ViewModels;
    
    [Export(typeof(ISupplierFilterViewModel))]
    public class SupplierFilterViewModel : EditFilterSearchViewModel<SupplierFilterDTO>, ISupplierFilterViewModel
    {
        #region IViewModel implementation

        /// <summary>
        /// Returns a fixed caption; this Title is not an override.
        /// </summary>
        public string Title
        {
            get { return "Supplier Filter"; }
        }

        #endregion

        #region Filter properties

        /// <summary>
        /// When true, inactive suppliers are also requested; writing the current value again raises
        /// no notification.
        /// </summary>
        public bool IncludeInactive
        {
            get
            {
                return this.Filter.IncludeInactive;
            }
            set
            {
                // The compare-store-notify order used here repeats in every setter below, so
                // bindings update only when the filter actually changes.
                if (this.Filter.IncludeInactive != value)
                {
                    this.Filter.IncludeInactive = value;
                    this.RaisePropertyChanged(() => this.IncludeInactive);
                }
            }
        }

        /// <summary>
        /// Nullable: null, true and false are three distinct states, so a bound three-state control
        /// can leave this criterion unset.
        /// </summary>
        public bool? VisibleInTheatre
        {
            get
            {
                return this.Filter.VisibleInTheatre;
            }
            set
            {
                // Lifted comparison on bool?: null compared with null counts as equal and raises
                // nothing, while changing null to false does notify.
                if (this.Filter.VisibleInTheatre != value)
                {
                    this.Filter.VisibleInTheatre = value;
                    this.RaisePropertyChanged(() => this.VisibleInTheatre);
                }
            }
        }

        /// <summary>
        /// Nullable int, so the lead time criterion can be cleared to null as well as set to a
        /// number.
        /// </summary>
        public int? LeadTime
        {
            get
            {
                return this.Filter.LeadTime;
            }
            set
            {
                // Changing 5 to null, or null to 5, counts as a change; setting null when it is
                // already null does not.
                if (this.Filter.LeadTime != value)
                {
                    this.Filter.LeadTime = value;
                    this.RaisePropertyChanged(() => this.LeadTime);
                }
            }
        }

        public string ShortCode
        {
            get
            {
                return this.Filter.ShortCode;
            }
            set
            {
                // String comparison is by content, so re-entering "ABC" over "ABC" raises nothing,
                // while null and "" still differ.
                if (this.Filter.ShortCode != value)
                {
                    this.Filter.ShortCode = value;
                    this.RaisePropertyChanged(() => this.ShortCode);
                }
            }
        }

        public string Name
        {
            get
            {
                return this.Filter.Name;
            }
            set
            {
                // Name is stored on Filter.Name; this class keeps no copy of its own.
                if (this.Filter.Name != value)
                {
                    this.Filter.Name = value;
                    this.RaisePropertyChanged(() => this.Name);
                }
            }
        }

        public string ContactName
        {
            get
            {
                return this.Filter.ContactName;
            }
            set
            {
                // The contact properties that follow all map directly onto matching Filter fields
                // with the same change check.
                if (this.Filter.ContactName != value)
                {
                    this.Filter.ContactName = value;
                    this.RaisePropertyChanged(() => this.ContactName);
                }
            }
        }

        public string ContactAddress
        {
            get
            {
                return this.Filter.ContactAddress;
            }
            set
            {
                if (this.Filter.ContactAddress != value)
                {
                    // ContactAddress is stored exactly as given, with no trimming or validation
                    // here.
                    this.Filter.ContactAddress = value;
                    this.RaisePropertyChanged(() => this.ContactAddress);
                }
            }
        }

        public string ContactNumber
        {
            get
            {
                return this.Filter.ContactNumber;
            }
            set
            {
                if (this.Filter.ContactNumber != value)
                {
                    // ContactNumber is stored as a string, so any formatting the user types is
                    // kept.
                    this.Filter.ContactNumber = value;
                    this.RaisePropertyChanged(() => this.ContactNumber);
                }
            }
        }

        public string ContactEmail
        {
            get
            {
                return this.Filter.ContactEmail;
            }
            set
            {
                if (this.Filter.ContactEmail != value)
                {
                    // Only the ContactEmail notification is raised; no other property is refreshed
                    // by this change.
                    this.Filter.ContactEmail = value;
                    this.RaisePropertyChanged(() => this.ContactEmail);
                }
            }
        }

        public string ContactWebSite
        {
            get
            {
                return this.Filter.ContactWebSite;
            }
            set
            {
                if (this.Filter.ContactWebSite != value)
                {
                    // ContactWebSite is the last text criterion and follows the same pattern.
                    this.Filter.ContactWebSite = value;
                    this.RaisePropertyChanged(() => this.ContactWebSite);
                }
            }
        }

        /// <summary>
        /// Surfaces Filter.PageSize under the name MaximumRecordsPerPage for the view.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get
            {
                return this.Filter.PageSize;
            }
            set
            {
                if (this.Filter.PageSize != value)
                {
                    // Stores the value as PageSize but raises the notification for
                    // MaximumRecordsPerPage, the name the binding listens on.
                    this.Filter.PageSize = value;
                    this.RaisePropertyChanged(() => this.MaximumRecordsPerPage);
                }
            }
        }

        #endregion
    }
}

/*
 * Holds the search criteria for repair and service locations as bindable properties. Each property
 * reads and writes one field of the inherited Filter, so the Filter object always holds the
 * current values. A setter raises PropertyChanged only when the new value differs from the stored
 * one. The view model is exported through MEF under IRepairServiceLocationFilterViewModel.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System.ComponentModel.Composition;

    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Client.Infrastructure.ViewModels;
    
    [Export(typeof(IRepairServiceLocationFilterViewModel))]
    public class RepairServiceLocationFilterViewModel : EditFilterSearchViewModel<RepairServiceLocationFilterDTO>, IRepairServiceLocationFilterViewModel
    {
        #region IViewModel implementation

        /// <summary>
        /// Title is declared here without override, unlike the search result view models; it
        /// returns a fixed caption.
        /// </summary>
        public string Title
        {
            get { return "Repair/Service Location Filter"; }
        }

        #endregion

        #region Filter properties

        /// <summary>
        /// When true, the filter asks for inactive locations as well. Setting the same value again
        /// raises no notification.
        /// </summary>
        public bool IncludeInactive
        {
            get
            {
                return this.Filter.IncludeInactive;
            }
            set
            {
                // Each setter follows this pattern: compare, store in Filter, then notify.
                // Skipping the notification when nothing changed prevents redundant binding
                // updates.
                if (this.Filter.IncludeInactive != value)
                {
                    this.Filter.IncludeInactive = value;
                    this.RaisePropertyChanged(() => this.IncludeInactive);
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
                // String != compares contents, so typing the same text again raises nothing, while
                // null and "" count as different values and do notify.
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
                // Name is stored on Filter.Name; the property only mirrors it and holds no
                // separate field.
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
                // The contact properties below all map one-to-one onto the matching Filter fields
                // with the same compare-then-notify rule.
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
                    // ContactAddress is stored exactly as entered; no trimming or validation
                    // happens here.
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
                    // ContactNumber is a string, so any formatting the user types is kept in the
                    // filter.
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
                    // ContactEmail changes raise PropertyChanged for ContactEmail only, not for
                    // other properties.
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
                    // ContactWebSite is the last of the text criteria and follows the same rule.
                    this.Filter.ContactWebSite = value;
                    this.RaisePropertyChanged(() => this.ContactWebSite);
                }
            }
        }

        /// <summary>
        /// Exposes Filter.PageSize under a different name, so bindings use MaximumRecordsPerPage
        /// while the filter carries PageSize.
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
                    this.Filter.PageSize = value;
                    // The notification names MaximumRecordsPerPage, not PageSize, because that is
                    // the property the view binds to.
                    this.RaisePropertyChanged(() => this.MaximumRecordsPerPage);
                }
            }
        }

        #endregion
    }
}

/*
 * Exposes the fields of a consultant search filter as bindable properties that read from and write
 * straight through to the inherited Filter object. Each setter compares against the stored value
 * first and raises a change notification only when the value really differs. No state is kept here
 * apart from Filter itself, which the base class supplies.
 */
using System.Linq.Expressions;
using System.Windows;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    [Export(typeof(IConsultantFilterViewModel))]
    public class ConsultantFilterViewModel : EditFilterSearchViewModel<ConsultantFilterDTO>, IConsultantFilterViewModel
    {
        #region Constructors

        [ImportingConstructor]
        public ConsultantFilterViewModel()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// A fixed caption, so it has no setter and never raises a notification.
        /// </summary>
        public string Title { get { return "Consultant Filter"; } }

        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                // The equality check stops a binding that writes back an unchanged value from
                // raising a redundant notification.
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => this.IncludeInactive);
                }
            }
        }

        public string Reference
        {
            get { return Filter.Reference; }
            set
            {
                if (Filter.Reference != value)
                {
                    Filter.Reference = value;
                    RaisePropertyChanged(() => this.Reference);
                }
            }
        }

        public string FirstName
        {
            get { return Filter.FirstName; }
            set
            {
                if (Filter.FirstName != value)
                {
                    Filter.FirstName = value;
                    RaisePropertyChanged(() => this.FirstName);
                }
            }
        }

        public string LastName
        {
            get { return Filter.LastName; }
            set
            {
                if (Filter.LastName != value)
                {
                    Filter.LastName = value;
                    RaisePropertyChanged(() => this.LastName);
                }
            }
        }

        /// <summary>
        /// This is a different name bound to Filter.PageSize, and the notification uses
        /// MaximumRecordsPerPage, so views must bind to this name rather than to PageSize.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => this.MaximumRecordsPerPage);
                }
            }
        }

        #endregion
    }
}

/*
 * Exposes fields of the OffsiteReceivedFilterDTO held by the base filter view model as bindable
 * properties for the transfer maintenance filter. Each setter writes straight into Filter and
 * raises a change notification only when the value actually differs, so setting the same value
 * again causes no notification and no refresh of bound controls.
 */
#region

using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Transfer;

#endregion

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    [Export(typeof(ITransferMaintenanceFilterViewModel))]
    public class TransferMaintenanceFilterViewModel : EditFilterSearchViewModel<OffsiteReceivedFilterDTO>, ITransferMaintenanceFilterViewModel
    {
        #region constructor

        [ImportingConstructor]
        public TransferMaintenanceFilterViewModel()
        {
        }
        #endregion

        #region properties

        public string Title
        {
            get { return "Transfer Maintenance Filter"; }
        }

        /// <summary>
        /// These properties store no state of their own. Every getter and setter goes straight
        /// through to Filter, so Filter must exist before the view binds to them.
        /// </summary>
        public string UniqueCode
        {
            get { return Filter.UniqueCode; }
            set
            {
                if (Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public string UserCode
        {
            get { return Filter.UserCode; }
            set
            {
                if (Filter.UserCode != value)
                {
                    Filter.UserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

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
        /// The UI name differs from the stored one. This value is kept in Filter.PageSize, so
        /// changing it changes the page size the filter carries into a search.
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

        
        #endregion
    }
}

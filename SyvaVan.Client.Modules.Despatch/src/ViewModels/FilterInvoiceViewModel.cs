/*
 * Backs the invoice filter popup by exposing fields of the filter object inherited from
 * EditFilterSearchViewModel as bindable properties. Each setter writes straight through to Filter
 * and raises a change notification only when the value differs, so the filter instance itself
 * holds the edited state.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Despatch;
using System;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    [Export(typeof(IFilterInvoiceViewModel))]
    public class FilterInvoiceViewModel : EditFilterSearchViewModel<DespatchInvoiceFilterDTO>, IFilterInvoiceViewModel
    {
        public string Title
        {
            get { return "Invoice Filter"; }
        }

        /// <summary>
        /// Both creation dates are nullable and are stored as given; neither setter checks that the
        /// from date comes before the to date.
        /// </summary>
        public DateTime? FromCreationDate
        {
            get { return Filter.FromCreationDate;  }
            set
            {   
                if (Filter.FromCreationDate != value)
                {
                    Filter.FromCreationDate = value;
                    RaisePropertyChanged(() => FromCreationDate);
                }
            }
        }

        public DateTime? ToCreationDate
        {
            get { return Filter.ToCreationDate; }
            set
            {
                if (Filter.ToCreationDate != value)
                {
                    Filter.ToCreationDate = value; 
                    RaisePropertyChanged(() => ToCreationDate);
                }
            }
        }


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

        /// <summary>
        /// Edits the filter's PageSize under a different property name, so bindings must use
        /// MaximumRecordsPerPage; no range check is applied, so zero or negative values are stored
        /// as given.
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
    }   
}

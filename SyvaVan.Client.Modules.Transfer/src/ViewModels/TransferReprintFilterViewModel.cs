/*
 * Exposes the date range, unique code and page size of the shared TransferReprintFilterDTO as
 * bindable properties that read and write straight through to the inherited Filter object. Each
 * setter writes only when the value differs, then raises a change notification so bound controls
 * update.
 */
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    [Export(typeof(ITransferReprintFilterViewModel))]
    public class TransferReprintFilterViewModel
        : EditFilterSearchViewModel<TransferReprintFilterDTO>, ITransferReprintFilterViewModel
    {
        public string Title
        {
            get { return "Reprint Filter"; }
        }

        public DateTime? FromCreationDate
        {
            get { return Filter.FromCreationDate; }
            set
            {
                // Comparing first means writing back an unchanged value raises no notification;
                // for the nullable dates, two nulls count as equal and so cause no write.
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
        /// Surfaces Filter.PageSize under another name; the setter has no range check, so zero or
        /// negative values go straight into the filter.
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

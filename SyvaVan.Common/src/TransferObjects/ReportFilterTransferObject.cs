/*
 * Base for report filters. It adds cancel and direct-export flags and fixes the cap on records
 * returned.
 */
namespace SyvaVan.Common.TransferObjects
{
    public abstract class ReportFilterTransferObject : FilterTransferObject, IReportFilterTransferObject
    {
        private bool _isCancelSearch;

        private bool _exportResultsDirect;

        public bool IsCancelSearch
        {
            get
            {
                return this._isCancelSearch;
            }

            set
            {
                this._isCancelSearch = value;
            }
        }

        public bool ExportResultsDirect
        {
            get
            {
                return this._exportResultsDirect;
            }

            set
            {
                this._exportResultsDirect = value;
            }
        }

        /// <summary>
        /// Only the getter is overridden, so assigning this property still runs the base setter,
        /// but reads always return 40000. Because paging stays off, PageSize also reports 40000.
        /// </summary>
        public override int MaximumRecordsReturned
        {
            get
            {
                return 40000;
            }
        }
    }
}

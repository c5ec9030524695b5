/*
 * Base for query filter objects. It holds paging settings and change flags, and lets subclasses
 * decide whether paging applies and how many records may come back.
 */
namespace SyvaVan.Common.TransferObjects
{
    public abstract class FilterTransferObject : IFilterTransferObject
    {
        private int _pageSize = 50;
        private int _maxRecords = int.MaxValue;

        public bool IsDefaultFilter { get; set; }

        public int PageNumber { get; set; }

        public int PageSize
        {
            get
            {
                // When paging is not required, which is the base default, this reports
                // MaximumRecordsReturned instead of the stored value. A filter given PageSize 20
                // therefore still reads int.MaxValue here unless a subclass turns IsPagingRequired
                // on.
                return this.IsPagingRequired ? this._pageSize : this.MaximumRecordsReturned;
            }
            set
            {
                this._pageSize = value;
            }
        }

        public virtual bool IsPagingRequired
        {
            get
            {
                return false;
            }
        }

        public virtual int MaximumRecordsReturned
        {
            get
            {
                return this._maxRecords;
            }
            set
            {
                this._maxRecords = value;
            }
        }

        public bool HasFilterChanged { get; set; }

        public virtual object Clone()
        {
            // MemberwiseClone makes a shallow copy, so arrays and lists held by a filter are
            // shared with the clone.
            return this.MemberwiseClone();
        }
    }
}

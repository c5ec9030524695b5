/*
 * Cloneable paging filter; PageNumber is read-only here, while PageSize can be set.
 */
using System;

namespace SyvaVan.Common.TransferObjects
{
    public interface IFilterTransferObject : ICloneable
    {
        bool IsDefaultFilter { get; }
        int PageNumber { get; }
        int PageSize { get; set; }
    }
}

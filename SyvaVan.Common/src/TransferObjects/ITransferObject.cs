/*
 * Transfer objects carry a settable Guid Id and declare equality against other transfer objects.
 */
using System;

namespace SyvaVan.Common.TransferObjects
{
    public interface ITransferObject : IEquatable<ITransferObject>
    {
        Guid Id { get; set; }
    }
}

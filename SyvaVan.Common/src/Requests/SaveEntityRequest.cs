using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Requests
{
    /// <summary>
    /// Base for saves of one transfer object; subclasses add only their own options.
    /// </summary>
    public abstract class SaveEntityRequest<T> : CustomRequest
        where T : ITransferObject
    {
        /// <summary>
        /// The object to save; left null until the caller assigns it.
        /// </summary>
        public T Entity { get; set; }
    }
}

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// Adds or edits a despatch store location.
    /// </summary>
    public interface IDespatchStoreAddEditViewModel : IAddEditViewModel<DespatchStoreLocationDTO>
    {
        string Description { get; set; }
    }
}

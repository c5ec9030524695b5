using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// The filter of the despatch store locations list.
    /// </summary>
    public interface IDespatchStoreFilterViewModel : IEditFilterSearchViewModel<DespatchStoreLocationFilterDTO>
    {
        string Title { get; }
        bool IncludeInactive { get; set; }
        string Name { get; set; }
        int MaximumRecordsPerPage { get; set; }
    }
}

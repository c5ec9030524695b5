using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// The procedure filter screen, as its view imports it.
    /// </summary>
    public interface IProcedureFilterViewModel : IEditFilterSearchViewModel<ProcedureFilterDTO>
    {
    }
}

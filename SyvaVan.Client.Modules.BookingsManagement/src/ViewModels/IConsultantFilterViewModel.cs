using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// The consultant filter screen, as its view imports it.
    /// </summary>
    public interface IConsultantFilterViewModel : IEditFilterSearchViewModel<ConsultantFilterDTO>
    {
    }
}

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Adds the first login of a newly saved site.
    /// </summary>
    public interface ILoginAddViewModel : IAddEditViewModel<LoginFullDTO>
    {
    }
}

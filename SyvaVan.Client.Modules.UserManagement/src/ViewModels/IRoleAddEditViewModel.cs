using System.Collections.Generic;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Adds or edits one role and the permissions it grants.
    /// </summary>
    public interface IRoleAddEditViewModel : IAddEditViewModel<RoleFullDTO>
    {
        IList<ForeignKeyItem> AvailablePermissions { get; }
        ForeignKeyItem SelectedPermission { get; set; }
        ICommand AddPermissionCommand { get; }
        ICommand RemovePermissionCommand { get; }
    }
}

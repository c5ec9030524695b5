using System.Collections.Generic;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Adds or edits one operator and the roles given to them.
    /// </summary>
    public interface IOperatorAddEditViewModel : IAddEditViewModel<OperatorFullDTO>
    {
        IList<ForeignKeyItem> AvailableRoles { get; }
        ForeignKeyItem SelectedRole { get; set; }
        ICommand AddRoleCommand { get; }
        ICommand RemoveRoleCommand { get; }
    }
}

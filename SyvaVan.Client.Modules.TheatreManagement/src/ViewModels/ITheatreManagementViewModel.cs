/*
 * Declares only add and edit commands, with no search or navigation contract.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
  public interface ITheatreManagementViewModel
  {
    ICommand AddCommand { get; }
    ICommand EditCommand { get; }
  }
}

/*
 * Declares just add and edit commands, inheriting no search or navigation contract.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
  public interface ITheatreSupplierManagementViewModel
  {
    ICommand AddCommand { get; }
    ICommand EditCommand { get; }
  }
}

/*
 * View model contract for a navigable view that exposes a command to start a database update.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Authorisation.ViewModels
{
 public interface IDatabaseUpdateViewModel : INavigationAwareViewModel
 {
  ICommand StartUpdateCommand { get; }
 }
}

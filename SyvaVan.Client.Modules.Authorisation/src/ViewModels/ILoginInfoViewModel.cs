/*
 * View model contract for the login status view: commands to switch user or module, plus the
 * displayed login text.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Authorisation.ViewModels
{
 public interface ILoginInfoViewModel : INavigationAwareViewModel
 {
  ICommand SwitchUserCommand { get; }
  ICommand SwitchModuleCommand { get; }

  string LoginInfo { get; set; }
 }
}

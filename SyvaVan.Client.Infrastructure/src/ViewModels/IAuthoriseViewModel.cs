/*
 * Extends the navigable view-model contract with a save command, next to the back command it
 * inherits.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
namespace SyvaVan.Client.Infrastructure.ViewModels
{
  public interface IAuthoriseViewModel : INavigationAwareViewModel, INavigationAware, IActiveAware
  {
    ICommand SaveCommand { get; }
  }
}

/*
 * Base view-model contract: Prism navigation callbacks and active-state tracking, plus a command
 * for navigating back.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
namespace SyvaVan.Client.Infrastructure.ViewModels
{
  public interface INavigationAwareViewModel : INavigationAware, IActiveAware
  {
    ICommand GoBackCommand { get; }
  }
}

/*
 * Root search contract: a navigable view model with a TFilter filter and a command to run the
 * search.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
namespace SyvaVan.Client.Infrastructure.ViewModels
{
  public interface ISearchViewModel<TFilter> : INavigationAwareViewModel, INavigationAware, IActiveAware where TFilter : new()
  {
    /// <summary>
    /// Only a getter is declared, so callers can't replace the filter instance through this
    /// interface.
    /// </summary>
    TFilter Filter { get; }
    ICommand SearchCommand { get; }
  }
}

/*
 * Contract for a navigable view model tied to one TransferObject-derived type, adding a title, a
 * save command and direct save methods.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.TransferObjects;
namespace SyvaVan.Client.Infrastructure.ViewModels
{
  public interface IEditableViewModel<TDto> : INavigationAwareViewModel, INavigationAware, IActiveAware where TDto : TransferObject
  {
    string Title { get; }
    ICommand SaveCommand { get; }
    bool CanSave();
    void Save();
  }
}

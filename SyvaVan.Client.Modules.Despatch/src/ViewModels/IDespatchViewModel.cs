/*
 * Combines Prism's INavigationAware callbacks with three commands, so implementations take part in
 * region navigation while exposing despatch actions.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public interface IDespatchViewModel : INavigationAware
    {
        ICommand ActiveDespatchTrolleyCommand { get; }
        ICommand PackExtraProcessCommand { get; }
        ICommand PacksInAreaCommand { get; }
    }
}

/*
 * Prism-navigable contract for a patient screen, with commands to add or edit a patient id, change
 * theatre, add an item note, and sign off.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    public interface ITheatrePatientMainViewModel : INavigationAware
    {
        ICommand AddPatientIdCommand { get; }
        ICommand EditPatientIdCommand { get; }
        ICommand EditTheatreCommand { get; }
        ICommand ItemNoteCommand { get; }
        ICommand SignOffCommand { get; }
    }
}

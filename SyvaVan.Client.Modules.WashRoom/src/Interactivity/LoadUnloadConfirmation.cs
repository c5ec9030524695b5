/*
 * Confirmation that also carries load, unload and cancel button captions and an integer
 * ReturnValue that a bound popup can read or set.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Windows;

namespace SyvaVan.Client.Modules.WashRoom.Interactivity
{
    public sealed class LoadUnloadConfirmation : Confirmation
    {
        public string LoadButtonCaption { get; set; }
        public string UnloadButtonCaption { get; set; }
        public string CancelButtonCaption { get; set; }
        public int ReturnValue { get; set; }
    }
}

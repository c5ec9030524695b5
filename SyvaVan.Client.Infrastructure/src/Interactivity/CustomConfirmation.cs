using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace SyvaVan.Client.Infrastructure.Interactivity
{
    /// <summary>
    /// A confirmation with its own yes / no button captions; IsError shows it as an error.
    /// </summary>
    public class CustomConfirmation : Confirmation
    {
        public string YesButtonCaption { get; set; }
        public string NoButtonCaption { get; set; }
        public bool IsError { get; set; }
    }
}

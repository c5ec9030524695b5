using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace SyvaVan.Client.Modules.Despatch.Interactivity
{
    /// <summary>
    /// Used by Prism in order to display childwindow action.
    /// </summary>
    /// <remarks>
    /// Any additional properties required by the childwindow should be added here.
    /// </remarks>
    public sealed class EditQuantityDespatchData : Confirmation
    {
        public int Quantity
        {
            get;
            set;
        }

        public string InformationMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Hides the message line when the message is null or empty.
        /// </summary>
        public bool ShowInformationMessage
        {
            get { return !string.IsNullOrEmpty(InformationMessage);}
        }
    }
}

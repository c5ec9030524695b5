using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace SyvaVan.Client.Infrastructure.Interactivity
{
    /// <summary>
    /// The versioning dialog's answer: Confirmed asks for a new version with the details in
    /// Content; IsCancelProcess stops the whole process.
    /// </summary>
    public class VersionConfirmation : Confirmation
    {
        public bool IsCancelProcess { get; set; }
    }
}

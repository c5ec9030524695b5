using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace SyvaVan.Client.Infrastructure.Interactivity
{
    /// <summary>
    /// A notification with a severity and its own OK button caption.
    /// </summary>
    public class CustomNotification : Notification
    {
        public NotificationTypeEnum Type { get; set; }
        public string OKButtonCaption { get; set; }
    }
}

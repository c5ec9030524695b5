namespace SyvaVan.Client.Infrastructure.Interactivity
{
    /// <summary>
    /// Content of the large notification popup shown after a failed scan: a headline, the message
    /// and optional extra text.
    /// </summary>
    public sealed class LargeNotificationData
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public string AdditionalInfo { get; set; }
    }
}

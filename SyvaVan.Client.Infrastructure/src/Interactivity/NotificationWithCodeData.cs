namespace SyvaVan.Client.Infrastructure.Interactivity
{
    /// <summary>
    /// Content of a notification the user can only close by typing the code it shows
    /// (TargetCode).
    /// </summary>
    public sealed class NotificationWithCodeData
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public string AdditionalInfo { get; set; }
        public string TargetCode { get; set; }
    }
}

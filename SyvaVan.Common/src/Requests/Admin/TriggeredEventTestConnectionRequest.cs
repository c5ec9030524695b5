using System;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to test the connection for a triggered event, either as a service or as an email.
    /// </summary>
    public sealed class TriggeredEventTestConnectionRequest : CustomRequest
    {
        /// <summary>
        /// Determines whether request is coming as a test service or test email
        /// </summary>
        public bool IsTestService { get; set; }

        /// <summary>
        /// The id of contatc people that are responsible for this event
        /// </summary>
        public Guid? ContactId { get; set; }
    }
}

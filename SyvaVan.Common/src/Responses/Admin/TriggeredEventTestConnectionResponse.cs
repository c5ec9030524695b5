/*
 * Response returning two settable strings, EmailAddress and Message, next to the CustomResponse
 * members.
 */
namespace SyvaVan.Common.Responses.Admin
{
    public sealed class TriggeredEventTestConnectionResponse : CustomResponse
    {
        public string EmailAddress { get; set; }
        public string Message { get; set; }
    }
}

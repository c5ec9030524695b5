using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Signs a user in with the credentials given; the reply carries the modules the login may use.
    /// </summary>
    public sealed class AttemptLoginRequest : CustomRequest
    {
        public LoginCredentialsDTO Credentials { get; set; }
    }
}

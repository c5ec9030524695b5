using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Signs in for database updates and lists, or starts, the update scripts still to run.
    /// </summary>
    public sealed class DatabaseUpdateLoginRequest : CustomRequest
    {
        public LoginCredentialsDTO Credentials { get; set; }

        /// <summary>
        /// True to start running the scripts; false only lists them.
        /// </summary>
        public bool IsStart { get; set; }

        /// <summary>
        /// True for the first check made when the update screen opens.
        /// </summary>
        public bool InitialCheck { get; set; }
    }
}

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Finds the operator that has the given username.
    /// </summary>
    public sealed class GetOperatorByUsernameRequest : CustomRequest
    {
        public string Username { get; set; }
    }
}

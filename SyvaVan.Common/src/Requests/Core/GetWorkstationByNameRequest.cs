namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Finds the workstation that has the given machine name.
    /// </summary>
    public sealed class GetWorkstationByNameRequest : CustomRequest
    {
        public string WorkstationName { get; set; }
    }
}

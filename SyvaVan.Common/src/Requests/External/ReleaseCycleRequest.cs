using SyvaVan.Common.TransferObjects.External;

namespace SyvaVan.Common.Requests.External
{
    /// <summary>
    /// A request to call the external API to update dispense.
    /// </summary>
    public sealed class ReleaseCycleRequest : CustomRequest
    {
        /// <summary>
        /// IPR update API attributes
        /// </summary>
        public IprUpdateCycleDTO cycleDetails { get; set; }
    }
}

/*
 * Request message whose single payload is an IP address held as a string.
 */
namespace SyvaVan.Common.Requests.External
{
    public sealed class ValidateTrophonIPRequest : CustomRequest
    {
        public string IpAddress { get; set; }


    }
}

/*
 * Carries an operator login request from a device: the grant type, username, client Id, device Id
 * and the app version as a number.
 */
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class OperatorLoginDTO : TransferObject
    {
        public string GrantType { get; set; }
        public string Username { get; set; }
        public string ClientId { get; set; }
        public string DeviceId { get; set; }
        public int AppVersion { get; set; }
    }
}

/*
 * Carries an access token's expiry date as a string, together with an hour count named
 * RouteNotCompletedHours.
 */
namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class AccessTokenDTO : TransferObject
    {
        public string ExpiryDate { get; set; }
        public int RouteNotCompletedHours { get; set; }
    }
}

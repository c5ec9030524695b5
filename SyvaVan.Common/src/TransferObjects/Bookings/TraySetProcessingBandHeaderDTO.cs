/*
 * Header form of a processing band, adding a band description.
 */
namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class TraySetProcessingBandHeaderDTO : TraySetProcessingBandDTO
    {
        public string BandDescription { get; set; }
    }   
}

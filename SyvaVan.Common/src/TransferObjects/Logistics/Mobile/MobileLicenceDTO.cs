/*
 * Identifies a licensed mobile device: the licence Id, plus the device's Id, name, model,
 * operating system, serial number and phone number.
 */
namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class MobileLicenceDTO : TransferObject
    {
        public string LicenseId { get; set; }
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceOS { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string PhoneNumber { get; set; }
    }
}

/*
 * Request carrying a licence quantity to add and three flags selecting the kind of licence to
 * create.
 */
namespace SyvaVan.Common.Requests.Core
{
    public sealed class AddLicenceRequest: CustomRequest
    {
        public int AmountToAdd { get; set; }
        public bool CreateLicenceLink { get; set; }
        public bool IsShortStyle { get; set; }
        public bool IsMultiWorkstationLicence { get; set; }
    }
}

using System;

namespace SyvaVan.Common.TransferObjects.IAP
{
    /// <summary>
    /// This class is used to stores a result of the Pack Pending entity.
    /// </summary>
    [Serializable]
    public class IAPPackPendingDTO : TransferObject
    {
        /// <summary>
        /// These are the codes and description used to identify a pending pack.
        /// </summary>
        public string Description { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
    }
}

namespace SyvaVan.Common.TransferObjects.Admin
{
    /// <summary>
    /// A named group that pack items can be put in.
    /// </summary>
    public sealed class PackItemGroupDTO : VersionedObject
    {
        public string Description { get; set; }

        /// <summary>
        /// Given by the server when the group is first saved; 0 until then.
        /// </summary>
        public int ReferenceNumber { get; set; }
    }
}

namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Finds the theatre user that has the given unique code; used to keep codes unique.
    /// </summary>
    public sealed class GetTheatreUserByUniqueCodeRequest : CustomRequest
    {
        public string UniqueCode { get; set; }
    }
}

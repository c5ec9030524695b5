namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// An autoclave pack action reports only success or failure.
    /// </summary>
    public sealed class AutoclavePackResponse : EmptyResponse
    {
    }
}

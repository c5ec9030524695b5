namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// An autoclave trolley pack action reports only success or failure.
    /// </summary>
    public sealed class AutoclaveTrolleyPackResponse : EmptyResponse
    {
    }
}

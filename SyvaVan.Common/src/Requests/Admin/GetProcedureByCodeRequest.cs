namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Finds the procedure that has the given code; used to keep codes unique.
    /// </summary>
    public sealed class GetProcedureByCodeRequest : CustomRequest
    {
        public string Code { get; set; }
    }
}

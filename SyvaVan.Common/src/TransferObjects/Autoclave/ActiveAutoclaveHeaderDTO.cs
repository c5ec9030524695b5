/*
 * Extends the active autoclave view with display text for its position, program type and further
 * details, all held as plain strings.
 */
namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class ActiveAutoclaveHeaderDTO : ActiveAutoclaveDTO
    {
        public string Position { get; set; }
        public string ProgramType { get; set; }
        public string AdditionalDetails { get; set; }
    }
}

using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Finds the machine note of the given type that has the given text; used to keep note texts
    /// unique.
    /// </summary>
    public sealed class GetMachineNoteByTextRequest : CustomRequest
    {
        public string NoteText { get; set; }

        public MachineNoteTypeEnum MachineNoteType { get; set; }
    }
}

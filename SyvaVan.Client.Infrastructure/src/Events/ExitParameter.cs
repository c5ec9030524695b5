namespace SyvaVan.Client.Infrastructure.Events
{
    /// <summary>
    /// Set when the user chose Exit Application, so the shell lets the main window close.
    /// </summary>
    public static class ExitParameter
    {
        public static bool IsExitButtonSelected { get; set; }
    }
}

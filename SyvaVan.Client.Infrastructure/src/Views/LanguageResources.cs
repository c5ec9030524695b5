/*
 * Keeps the fixed English texts shown by the packing area's buttons, titles, prompts and messages.
 * Because these are const strings, every caller gets its own compiled copy, and a changed text
 * appears only after that caller is rebuilt.
 */
namespace SyvaVan.Client.Infrastructure.Views
{
    /// <summary>
    /// Texts of the packing area's prompts and messages.
    /// </summary>
    public static class LanguageResources
    {
        /// <summary>
        /// Shared button captions and the confirmation question, followed by the caption of the
        /// start packing button.
        /// </summary>
        public const string Generic_OK_ButtonText = "OK";
        public const string Generic_CancelButtonText = "Cancel";
        public const string ConfirmProceedPrompt = "Do you want to proceed?";
        public const string StartPackingBtn_Text = "Start Packing";

        /// <summary>
        /// The name ScanFailed_Tile is used exactly as written. Callers refer to it by that name.
        /// </summary>
        public const string ScanFailed_Tile = "SCAN FAILED";
        public const string SetCheckingPending = "Set checking is pending for this pack";

        /// <summary>
        /// This title goes with the four permission messages below. Each message names a different
        /// action on the pack: processing, reprinting, set checking or touch screen packing.
        /// </summary>
        public const string PermissionErrorDenialTitle = "Access Denied";
        public const string UserHasInsufficientPermsProcessPack = "You do not have sufficient permissions to process this pack";
        public const string UserHasInsufficientPermsReprintPack = "You do not have sufficient permissions to reprint this pack";
        public const string UserHasInsufficientPermsSetCheckPack = "You do not have sufficient permissions to set check this pack";
        public const string UserHasInsufficientPermsTouchScreenPack = "You do not have sufficient permissions to pack this pack on the touch screen";

        /// <summary>
        /// Format item {0} is the skill level the pack requires.
        /// </summary>
        public const string PackSkillLevelIncorrect = "The operator's skill level is below the level {0} required for this pack";

        /// <summary>
        /// The failure title and the disabled message are separate texts, each shown for a
        /// different outcome.
        /// </summary>
        public const string ProduceSoftPack_Failed = "Produce Soft Pack Failed";
        public const string ProduceSoftPack_Disabled = "Producing soft packs is not enabled";

        /// <summary>
        /// The vacuum packing texts: a title, a message, a prompt and the captions of its two
        /// choices, dry and wet.
        /// </summary>
        public const string VacuumPackTitle = "Vacuum Packing";
        public const string VacuumPackMsg = "This pack is to be vacuum packed.";
        public const string VacuumPackMethodPrompt = "Select the vacuum packing method:";
        public const string VacuumPackMethod_Dry = "Dry Pack";
        public const string VacuumPackMethod_Wet = "Wet Pack";

        /// <summary>
        /// The Typhoon texts have only a title and a message, with no choice prompt.
        /// </summary>
        public const string TyphoonPackTitle = "Typhoon Packing";
        public const string TyphoonPackMsg = "This pack is to be packed on the Typhoon packing machine.";
    }
}

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
   /// <summary>
   /// Only the confirming user's signature and the reason are held; neither is validated here, so
   /// either may be null.
   /// </summary>
   public sealed class WashAreaSetCheckingOverrideParams
   {
        /// <summary>
        /// gets or sets the signature of user confirming override
        /// </summary>
        public string User
        {
            get; set;
        }
        /// <summary>
        /// gets or sets the reason
        /// </summary>
        public string Reason
        {
            get; set;
        }
    }
}

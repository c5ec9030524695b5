namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// This class is used to allow us to change the text for a specific Enumerated Type
    /// </summary>
    public static class JobStatusEnumExtensions
    {
        /// <summary>
        /// Provides a friendly name for the job status for displaying when the description is not needed
        /// </summary>
        /// <param name="status">status - The status you want to change the text of</param>
        /// <returns>string</returns>
        public static string GetFriendlyName(this JobStatusEnum status)
        {
            // Display texts differ from member names: Started shows "In transit" and Arrived shows
            // "At Location".
            switch (status)
            {
                case JobStatusEnum.NotStarted:
                    return "Not started";
                case JobStatusEnum.Started:
                    return "In transit";
                case JobStatusEnum.Arrived:
                    return "At Location";
                case JobStatusEnum.Completed:
                    return "Completed";
                case JobStatusEnum.Cancelled:
                    return "Cancelled";
                case JobStatusEnum.Abandoned:
                    return "Abandoned";
                case JobStatusEnum.Skipped:
                    return "Skipped";
            }
            // Reached by any value without a case, including integers cast to the enum, so they
            // display as "Not started".
            return "Not started";
        }
    }   
}

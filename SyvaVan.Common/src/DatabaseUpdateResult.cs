/*
 * Holds an update outcome: a success flag, an error or success message, and a list of script
 * strings.
 */
using System.Collections.Generic;

namespace SyvaVan.Common
{
    public class DatabaseUpdateResult
    {
        public bool IsSuccess { get; set; }

        public string ErrorMessage { get; set; }
        public string SuccessMessage { get; set; }
        public List<string> Scripts { get; set; }
    }
}

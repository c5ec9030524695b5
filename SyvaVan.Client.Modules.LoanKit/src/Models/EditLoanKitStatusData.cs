/*
 * Dialog model for a status change: the statuses on offer, the chosen one, and a comment.
 */
using System.Collections.Generic;

namespace SyvaVan.Client.Modules.LoanKit.Models
{
    public sealed class EditLoanKitStatusData 
    {
        public IEnumerable<string> Statuses { get; set; }

        public string Selected { get; set; }

        public string Comment { get; set; }
    }
}

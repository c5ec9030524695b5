/*
 * Collects the options for duplicating a pack. These cover target codes and suffix settings, the
 * copy count, and what happens to the source. It also offers a computed MaxCopies limit that comes
 * from the suffix length.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackDuplicateOptionsDTO : TransferObject
    {
        public int MaxCopies
        {
            get
            {
                // Builds a string of SuffixLength nines, with at least one nine, and parses it. A
                // length of 3 gives 999, and a length of 0 or less gives 9. A length of ten or
                // more is beyond int range, so int.Parse throws OverflowException.
                var maxSuffix = int.Parse(new string('9', Math.Max(1, SuffixLength)));

                //  One number is used by the source pack
                if (AddSuffixToSource)
                    maxSuffix -= 1;

                // With a length of 3 and AddSuffixToSource set, this returns 998.
                return maxSuffix;
            }
        }

        public Guid PackId { get; set; }
        public bool IsTrackable { get; set; }
        public string Description { get; set; }
        public bool IsTemplate { get; set; }
        public string NewUserCode { get; set; }
        public bool IncludeSuffix { get; set; }
        public int SuffixLength { get; set; }
        public int SuffixStartNumber { get; set; }

        public int Copies { get; set; }
        public bool DeleteSource { get; set; }
        public bool AddSuffixToSource { get; set; }
        public bool IsSourceSuffixDetected { get; set; }
        public bool ConfirmedSourceHasSuffix { get; set; }
        public string SourceSuffix { get; set; }
        public bool AutoAssignGIAICode { get; set; }
        public bool ApproveLoanKitDuplication { get; set; }
        public Guid? TransferPointId { get; set; }
        public bool IsPatientNumberRequired { get; set; }
        public string[] NewReferenceList { get; set; }
    }
}

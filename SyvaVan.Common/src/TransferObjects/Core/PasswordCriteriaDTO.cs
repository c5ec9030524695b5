/*
 * Holds password rules and turns them into readable multi-line policy text through PasswordPolicy.
 * That text is rebuilt from the current property values on every read. It states the length range,
 * a heading for the category list, one line for each required category and the minimum count per
 * category.
 */
using System.Text;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// DTO object with all  Password Criteria details about the password
    /// </summary>
    public sealed class PasswordCriteriaDTO
    {
        #region Public Properties

        public int MinimumPasswordLength { get; set; }

        public int MaximumPasswordLength { get; set; }

        public bool RequiresUppercase { get; set; }

        public bool RequiresLowercase { get; set; }

        public bool RequiresNumber { get; set; }

        public bool RequiresSpecial { get; set; }

        public int RequiresCount { get; set; }

        public int ComplexityCategoryMix { get; set; }

        public int ComplexityMinimumChars { get; set; }

        public string PasswordPolicy
        {
            get
            {
                var str = new StringBuilder();

                str.AppendFormat("Password must be between {0} and {1} characters", MinimumPasswordLength, MaximumPasswordLength);

                // The first call ends the length sentence and the second adds a blank line under
                // it.
                str.AppendLine();
                str.AppendLine();

                // When the two counts match, the heading implies every listed category is needed;
                // otherwise it names the mix count. For example, RequiresCount 4 with
                // ComplexityCategoryMix 3 gives "It must contain characters from 3 of the
                // following categories:".
                if (RequiresCount == ComplexityCategoryMix)
                {
                    str.Append("It must contain:");
                }
                else
                {
                    str.AppendFormat("It must contain characters from {0} of the following categories:", ComplexityCategoryMix);
                }

                str.AppendLine();

                // A category is listed only when its flag is set, so the list can be shorter than
                // the mix number stated above.
                if (RequiresUppercase)
                {
                    str.AppendFormat("-  {0}", " Uppercase");

                    str.AppendLine();
                }

                if (RequiresLowercase)
                {
                    str.AppendFormat("-  {0}", " Lowercase");

                    str.AppendLine();
                }

                if (RequiresNumber)
                {
                    str.AppendFormat("-  {0}", " Number");

                    str.AppendLine();
                }

                if (RequiresSpecial)
                {
                    str.AppendFormat("-  {0}", " Special character '-!\"#$%&()*,./:;?@[]^_`{|}~+<=>");

                    str.AppendLine();
                }

                str.AppendLine();

                // Only values above 1 add the "s": 2 gives "2 characters", while 1 and 0 both give
                // "character". The text ends here with no trailing newline.
                str.AppendFormat("With a minimum of {0} character{1} from each category", ComplexityMinimumChars, (ComplexityMinimumChars > 1 ? "s" : ""));

                return str.ToString();
            }
        }


        #endregion
    }

}

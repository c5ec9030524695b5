/*
 * Turns an enum value into display text. It uses the member's Description attribute when present,
 * falls back to the spaced member name, and uses plain ToString for values that are not enums.
 */
namespace SyvaVan.Common.Utils
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    public static class EnumToDescriptionAttributeUtil
    {
        public static string GetDescription<T>(this T e) where T : IConvertible
        {
            if (e is Enum)
            {
                Type type = e.GetType();
                Array values = System.Enum.GetValues(type);

                // Walks every defined value to find the one equal to e. When that member has no
                // Description attribute, the loop keeps going and ends at the spaced-name
                // fallback.
                foreach (int val in values)
                {
                    if (val == e.ToInt32(CultureInfo.InvariantCulture))
                    {
                        // memInfo[0] is the member that carries the matched name, where any
                        // Description attribute would be declared.
                        var memInfo = type.GetMember(type.GetEnumName(val));
                        var descriptionAttribute = memInfo[0]
                            .GetCustomAttributes(typeof(DescriptionAttribute), false)
                            .FirstOrDefault() as DescriptionAttribute;

                        if (descriptionAttribute != null)
                        {
                            return descriptionAttribute.Description;
                        }
                    }
                }
                // A member named InProgress with no attribute becomes "In Progress".
                return EnumToStringUtil.ConvertToSpacedString(e as Enum);
            }

            // A value that is not an enum, such as an int, comes back as its ToString text.
            return e.ToString();
        }
    }
}

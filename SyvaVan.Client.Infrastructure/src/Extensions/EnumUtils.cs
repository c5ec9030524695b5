namespace SyvaVan.Client.Infrastructure.Extensions
{
    using System;

    public static class EnumUtils
    {
        /// <summary>
        /// The member of T named by the text (case ignored); an unknown name throws
        /// ArgumentException.
        /// </summary>
        public static T Parse<T>(string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}

using System;

namespace SyvaVan.Common.Extensions
{
    public static class DateTimeExtension
    {
        /// <summary>
        ///  Sets the DateTime Kind to Utc and returns the UTC equivalent datetime 
        /// </summary>
        /// <param name="rawDate"></param>
        /// <returns></returns>
        public static DateTime? ConvertToUTC(this DateTime? rawDate)
        {
            // A null input stays null. Otherwise the value is read as UK local time.
            if (rawDate.HasValue)
            {
                var timeZoneInfo = GetTimeZoneInfo();
                if (timeZoneInfo != null)
                {
                    // For example, 10:00 in summer becomes 09:00 UTC, and 10:00 in winter stays
                    // 10:00. ConvertTimeToUtc throws for a time skipped by the spring clock
                    // change.
                    return TimeZoneInfo.ConvertTimeToUtc(rawDate.Value, timeZoneInfo);
                }
                return rawDate;
            }
            return null;
        }

        /// <summary>
        /// Sets the DateTime Kind to UTC and returns the Client datetime Equivalent
        /// </summary>
        /// <param name="utcDate"></param>
        /// <returns></returns>
        public static DateTime? ConvertFromUTC(this DateTime? utcDate)
        {
            if (utcDate.HasValue)
            {
                var timeZoneInfo = GetTimeZoneInfo();
                if (timeZoneInfo != null)
                {
                    // This is the reverse of ConvertToUTC: 09:00 UTC in summer becomes 10:00, and
                    // in winter it stays unchanged.
                    return TimeZoneInfo.ConvertTimeFromUtc(utcDate.Value, timeZoneInfo);
                }
                return utcDate;
            }
            return null;
        }
        /// <summary>
        /// Requires GMT Daylight Time, GMT Standard Time to return as the TimeZone
        /// </summary>
        /// <returns></returns>
        private static TimeZoneInfo GetTimeZoneInfo()
        {
            // The id is always one of the two UK names, whatever zone the server is in.
            var cssdLocationSetting = GetSystemPropertyClientLocation();
            try
            {
                if (cssdLocationSetting != null)
                    return TimeZoneInfo.FindSystemTimeZoneById(cssdLocationSetting);
                return null;
            }
            catch
            {
                // If the lookup throws, fall back to the UK zone id, which also applies daylight
                // saving.
                return TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
            }
        }

        private static string GetSystemPropertyClientLocation()
        {

            var currentTimeZoneName = TimeZone.CurrentTimeZone.DaylightName;
            // Any other server zone still resolves to "GMT Standard Time", so callers always
            // convert using UK time.
            if(currentTimeZoneName == "GMT Daylight Time" || currentTimeZoneName == "GMT Standard Time")
            {
                return currentTimeZoneName;
            }
          
            return "GMT Standard Time";
        }

    }
}

/*
 * Static helpers that turn minute counts and TimeSpans into readable text, and convert between
 * dates, times of day and weekday names. None of them keep state.
 */
namespace SyvaVan.Common.Utils
{
    using System;
    using System.Linq;
    using System.Text;

    public class DateTimeUtil
    {
        public static string FormatTime(int timeInMinutes)
        {
            // FormatTime splits the count with GetHours and GetMinutes and leaves out zero parts:
            // 125 gives "2h 5m", 60 gives "1h" and 0 gives an empty string.
            var hours = GetHours(timeInMinutes);
            var minutes = GetMinutes(timeInMinutes);
            if (hours > 0 && minutes > 0)
            {
                return $"{hours}h {minutes}m";
            }
            else if (hours > 0)
            {
                return $"{hours}h";
            }
            else if (minutes > 0)
            {
                return $"{minutes}m";
            }
            else if (minutes < 0 || hours < 0)
            {
                // Reached only when a part is negative: -30 gives "0h -30m" and -90 gives "-1h
                // -30m".
                return $"{hours}h {minutes}m";
            }
            return string.Empty;
        }
        public static int GetMinutes(int timeInMinutes)
        {
            // The C# remainder keeps the sign of the dividend, so 125 gives 5 and -90 gives -30.
            return timeInMinutes % 60;
        }
        public static int GetHours(int timeInMinutes)
        {
            // The integer division truncates toward zero before the decimal conversion, so 125
            // gives 2 and -90 gives -1.
            return (int)Math.Floor((decimal)(timeInMinutes / 60));
        }
        public static TimeSpan? ConvertDateToTimeSpan(DateTime? date)
        {
            if (date.HasValue)
                return new TimeSpan(date.Value.Hour, date.Value.Minute, date.Value.Second);

            return null;
        }
        public static DateTime? ConvertTimeSpanToDate(TimeSpan? time)
        {
            if (time.HasValue)
                return DateTime.Today + time.Value;

            return null;
        }
        public static DayOfWeek? ConvertToDayOfWeekEnum(string dayOfWeek)
        {
            if (string.IsNullOrEmpty(dayOfWeek))
                return null;

            DayOfWeek day;
            // The name match is case-sensitive. Numeric strings such as "1" also parse, giving
            // Monday.
            if (Enum.TryParse(dayOfWeek, out day))
                return day;

            return null;
        }
        public static string FormatTimeSpan(TimeSpan time)
        {
            StringBuilder formatedTime = new StringBuilder();

            // Hours come from TotalHours, so days fold into hours: 1 day 2 hours reads as 26
            // hours. Minutes and seconds always follow, so exactly 2 hours gives "2 hours 0
            // minutes 0 seconds".
            if (time.TotalHours >= 1)
            {
                formatedTime.Append(((int)time.TotalHours).ToString() + " hour");
                if (time.TotalHours > 1)
                    formatedTime.Append("s");

                formatedTime.Append(" " + time.Minutes.ToString() + " minute");
                if (time.Minutes != 1)
                    formatedTime.Append("s");

                formatedTime.Append(" " + time.Seconds.ToString() + " second");
                if (time.Seconds != 1)
                    formatedTime.Append("s");
            }
            else if (time.Minutes >= 1)
            {
                // Under an hour, 90 seconds gives "1 minute 30 seconds".
                formatedTime.Append(time.Minutes.ToString() + " minute");
                if (time.Minutes > 1)
                    formatedTime.Append("s");

                formatedTime.Append(" " + time.Seconds.ToString() + " second");
                if (time.Seconds != 1)
                    formatedTime.Append("s");

            }
            else
            {
                // Under a minute only seconds show: 45 gives "45 seconds" and 1 gives "1 second".
                formatedTime.Append(time.Seconds.ToString() + " second");
                if (time.Seconds != 1)
                    formatedTime.Append("s");
            }

            return formatedTime.ToString();
        }
        public static string FormatTimeSpanShortFormat(TimeSpan time, bool includeSeconds)
        {
            StringBuilder formatedTime = new StringBuilder();

            if (time.TotalHours >= 1)
            {
                // Uses the same tiers as FormatTimeSpan but with unit letters: 1h 5m 7s with
                // includeSeconds gives "1 h 5 m 7 s".
                formatedTime.Append(((int)time.TotalHours).ToString() + " h " + time.Minutes.ToString() + " m");
                if (includeSeconds)
                    formatedTime.Append(" " + time.Seconds.ToString() + " s");
            }
            else if (time.Minutes >= 1)
            {
                formatedTime.Append(time.Minutes.ToString() + " m");

                if (includeSeconds)
                    formatedTime.Append(" " + time.Seconds.ToString() + " s");
            }
            else
            {
                // Seconds are written here whatever includeSeconds says, so spans under a minute
                // still produce text.
                formatedTime.Append(time.Seconds.ToString() + " s");
            }

            return formatedTime.ToString();
        }
    }
}

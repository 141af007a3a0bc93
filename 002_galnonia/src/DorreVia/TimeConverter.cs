using System;
using System.Globalization;

namespace DorreVia
{
    /// <summary>
    /// Converts the server's times to local times. The server sends its dates as
    /// "yyyy-MM-dd HH:mm:ss"; SetServerTime, called at login with the server's clock, fixes the
    /// difference between the server's clock and this computer's.
    /// </summary>
    internal static class TimeConverter
    {
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        private static TimeSpan tsDifference = TimeSpan.Zero;

        internal static void SetServerTime(DateTime ServerTime)
        {
            tsDifference = DateTime.Now - ServerTime;
        }

        internal static DateTime DateFromString(string Date)
        {
            return DateTime.ParseExact(Date.Trim(), DateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// With IsExact the whole difference of the clocks is applied; otherwise only the time zone
        /// part, the difference rounded to a quarter of an hour, so event starts keep their minutes.
        /// </summary>
        internal static DateTime GetLocalTimeFromServerTime(DateTime ServerTime, bool IsExact)
        {
            if (IsExact)
            {
                return ServerTime + tsDifference;
            }
            double dblQuarters = Math.Round(tsDifference.TotalMinutes / 15);
            return ServerTime.AddMinutes(dblQuarters * 15);
        }
    }
}

using System;

namespace Privifen.UpdaterClient.Helpers
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// The seconds of the input only choose between one and two added minutes; the expression
        /// itself has minute precision.
        /// </summary>
        public static string GetNextMinuteCronExpression(DateTime dateTime)
        {
            // Check if the second is greater than 40. If it is, add 2 minutes so that the cron expression
            // is guaranteed to be at least 20 seconds in the future. Otherwise add 1 minute.
            var nextMinute = dateTime.AddMinutes(dateTime.Second > 40 ? 2 : 1);
            // Fields are minute, hour, day, month and any weekday, with no year. For example,
            // 09:58:45 gains two minutes and gives "0 10 d m *".
            return $"{nextMinute.Minute} {nextMinute.Hour} {nextMinute.Day} {nextMinute.Month} *";
        }
    }
}

/*
 * Static helpers that turn dates and timestamps into display text: whole-year age from a
 * yyyy-MM-dd birthday, conversion between yyyy-MM-dd and ddMMyyyy, a relative label counted back
 * from now, a Monday-or-Tuesday check and an mm:ss clock string. The methods keep no state between
 * calls, and the exact-format parsers use the invariant culture.
 */
using System;
using UnityEngine;

public class AgeCalculator
{

    public static DateTime begin;
    public static DateTime end;
    /// <summary>
    /// Null or empty input gives an empty string, but any other text that is not exactly yyyy-MM-dd
    /// makes ParseExact throw FormatException.
    /// </summary>
    public static string GetYearNumbers(string birthDay)
    {
        if (!string.IsNullOrEmpty(birthDay))
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            DateTime today = DateTime.Today;
            DateTime birthday = DateTime.ParseExact(birthDay, "yyyy-MM-dd", culture);

            int age = today.Year - birthday.Year;

            // today.AddYears(-age) is the date exactly age years back, so a birthday after it has
            // not come round yet this year; for example, a Year difference of 9 with the birthday
            // one day later in the calendar than today leaves age at 8.
            if (birthday.Date > today.AddYears(-age))
                age--;

            return age + " tuổi";
        }
        else
        {
            return "";
        }
    }

    public static string TransToNewFormat(string birthday)
    {
        if (!string.IsNullOrEmpty(birthday))
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            // TryParseExact rejects anything not exactly yyyy-MM-dd, so bad input falls through to
            // an empty string instead of throwing; ReturnStandardFormat maps the result back.
            if (DateTime.TryParseExact(birthday, "yyyy-MM-dd", culture, System.Globalization.DateTimeStyles.None, out DateTime result))
                return result.ToString("ddMMyyyy");
        }
        return "";
    }

    public static string ReturnStandardFormat(string newDate)
    {
        if (!string.IsNullOrEmpty(newDate))
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            if (DateTime.TryParseExact(newDate, "ddMMyyyy", culture, System.Globalization.DateTimeStyles.None, out DateTime result))
                return result.ToString("yyyy-MM-dd");
        }
        return "";

    }

    /// <summary>
    /// time is milliseconds since the Unix epoch, measured against the current UTC time. A span of
    /// 40 days gives end in February of year 1, so months is 1.
    /// </summary>
    public static string DisplayTimeAgo(double time)
    {
        DateTime startDate = new DateTime(1970, 01, 01).AddMilliseconds(time);
        TimeSpan span = DateTime.UtcNow - startDate;
        // Adding the span to DateTime.MinValue turns its length into calendar fields, so Year,
        // Month and Day minus one are whole elapsed units. A start later than now gives a negative
        // span, and this addition throws ArgumentOutOfRangeException.
        DateTime end = DateTime.MinValue + span;

        int years = end.Year - 1;
        int months = end.Month - 1;
        int days = end.Day - 1;
        // These are the span's own components (0 to 23 and 0 to 59), not totals, and only the
        // largest nonzero unit is returned.
        int hours = span.Hours;
        int minutes = span.Minutes;
        int seconds = span.Seconds;
        string text = "";

        if (years > 0)
            return String.Format("{0} năm trước", years);
        if (months > 0)
            return String.Format("{0} tháng trước", months);
        if (days > 0)
            return String.Format("{0} ngày trước", days);
        if (hours > 0)
            return String.Format("{0} giờ trước", hours);
        if (minutes > 0)
            return String.Format("{0} phút trước", minutes);
        if (seconds > 0)
            return String.Format("{0} giây trước", seconds);
        return text;
    }

    public static string DisplayTimeAgo(string time)
    {
        string text = "";
        if (!string.IsNullOrEmpty(time))
        {
            // This overload parses with the current culture and measures against local
            // DateTime.Now; unparseable text returns an empty string.
            if (DateTime.TryParse(time, out DateTime startDate))
            {
                TimeSpan span = DateTime.Now - startDate;
                DateTime end = DateTime.MinValue + span;

                int years = end.Year - 1;
                int months = end.Month - 1;
                int days = end.Day - 1;
                int hours = span.Hours;
                int minutes = span.Minutes;
                int seconds = span.Seconds;
                if (years > 0)
                    return String.Format("{0} năm trước", years);
                if (months > 0)
                    return String.Format("{0} tháng trước", months);
                if (days > 0)
                    return String.Format("{0} ngày trước", days);
                if (hours > 0)
                    return String.Format("{0} giờ trước", hours);
                if (minutes > 0)
                    return String.Format("{0} phút trước", minutes);
                if (seconds > 0)
                    return String.Format("{0} giây trước", seconds);
            }
        }
        return text;
    }

    public static bool IsNewWeek()
    {
        DayOfWeek dayOfWeek = DateTime.Today.DayOfWeek;
        Debug.Log("todayyyy: " + dayOfWeek);
        if (dayOfWeek == DayOfWeek.Monday || dayOfWeek == DayOfWeek.Tuesday)
            return true;
        return false;
    }

    public static string DisplayTime(float timeToDisplay)
    {
        // For example, 125.7 gives minutes 2 and seconds 5, so the text is 02:05; 100 minutes or
        // more print with three digits.
        float minutes = Mathf.FloorToInt(timeToDisplay / 60);
        float seconds = Mathf.FloorToInt(timeToDisplay % 60);
        return string.Format("{0:00}:{1:00}", minutes, seconds); ;
    }

}

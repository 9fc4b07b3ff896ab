/*
 * Describes how long ago a timestamp was, relative to DateTimeOffset.Now, in minutes, hours, days
 * or years.
 */
using System;

/// <summary>
/// This class just contains useful extensions to the System.DateTime objects.
/// </summary>
public static class DateTimeExtension
{
    /// <summary>
    /// Gets a relative time string to now from the provided timestamp.
    /// </summary>
    /// <returns>A string that looks like "Just now", "1 minute ago", "2 hours ago", "3 days ago", etc.</returns>
    /// <param name="date">Date.</param>
    public static string TimeRelativeToNow(this DateTimeOffset date)
    {
        DateTimeOffset now = DateTimeOffset.Now;

        TimeSpan period = now - date;

        // Each check rounds the next larger unit, so units switch at about the midpoint. For
        // example, 31 minutes is 0.52 hours, which rounds to 1 and gives "1 hour ago". A future
        // date gives a negative period and returns "Just now" here.
        if (Math.Round(period.TotalMinutes) < 1)
        {
            return "Just now";
        }

        if (Math.Round(period.TotalHours) < 1)
        {
            return RoundAndDealWithPlural(period.TotalMinutes, "minute");
        }

        if (Math.Round(period.TotalDays) < 1)
        {
            return RoundAndDealWithPlural(period.TotalHours, "hour");
        }

        if (Math.Round(period.TotalDays) < 365)
        {
            return RoundAndDealWithPlural(period.TotalDays, "day");
        }

        return RoundAndDealWithPlural(period.TotalDays/365, "year");
    }

    private static string RoundAndDealWithPlural(double val, string singular)
    {
        int rounded = (int)Math.Round(val);
        // Only exactly 1 takes the singular; for example, 2.4 hours gives "2 hours ago".
        if (rounded == 1)
        {
            return rounded + " " + singular + " ago";
        }
        else
        {
			return rounded + " " + singular + "s ago";
		}
	}
}

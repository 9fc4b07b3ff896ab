using System;

/// <summary>
/// One app version: its dotted version string. Instances are ordered by the dotted numbers, so an
/// info built from a bare server string such as "1.0.6" compares with TrackedBundleVersion's
/// entries too.
/// </summary>
public class TrackedBundleVersionInfo
{
    public string version { get; private set; }

    /// <summary>
    /// The index, the version's position in TrackedBundleVersion's history, is not kept: nothing
    /// reads it.
    /// </summary>
    public TrackedBundleVersionInfo(string version, int index)
    {
        this.version = version;
    }

    public TrackedBundleVersionInfo(string version) : this(version, -1)
    {
    }

    /// <summary>
    /// Compares the dotted parts as numbers, a missing part counting as 0 ("1.0" equals "1.0.0").
    /// </summary>
    public int CompareTo(TrackedBundleVersionInfo other)
    {
        string[] mine = (version ?? "").Split('.');
        string[] theirs = (other.version ?? "").Split('.');
        for (int i = 0; i < Math.Max(mine.Length, theirs.Length); i++)
        {
            int difference = Part(mine, i).CompareTo(Part(theirs, i));
            if (difference != 0)
            {
                return difference;
            }
        }
        return 0;
    }

    private static int Part(string[] parts, int i)
    {
        int value;
        return i < parts.Length && int.TryParse(parts[i].Trim(), out value) ? value : 0;
    }

    public static bool operator <(TrackedBundleVersionInfo a, TrackedBundleVersionInfo b)
    {
        return a.CompareTo(b) < 0;
    }

    public static bool operator >(TrackedBundleVersionInfo a, TrackedBundleVersionInfo b)
    {
        return a.CompareTo(b) > 0;
    }

    public override string ToString()
    {
        return version;
    }
}

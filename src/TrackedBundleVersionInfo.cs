using System;

/// <summary>
/// One app version: its dotted version string and its running index in TrackedBundleVersion's
/// history. Instances compare by value; the order follows the dotted numbers, so an info built
/// from a bare server string such as "1.0.6" (which has no index) compares correctly too.
/// </summary>
public class TrackedBundleVersionInfo
{
    public string version { get; private set; }

    /// <summary>
    /// Position in history, or -1 when built from a bare version string.
    /// </summary>
    public int index { get; private set; }

    public TrackedBundleVersionInfo(string version, int index)
    {
        this.version = version;
        this.index = index;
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

    public override bool Equals(object obj)
    {
        TrackedBundleVersionInfo other = obj as TrackedBundleVersionInfo;
        return other != null && CompareTo(other) == 0;
    }

    public override int GetHashCode()
    {
        return (version ?? "").TrimEnd('.', '0').GetHashCode();
    }

    public override string ToString()
    {
        return version;
    }
}

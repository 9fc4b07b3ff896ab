/// <summary>
/// Formats whole numbers with group separators in the current culture, e.g. 1234567 becomes
/// 1,234,567.
/// </summary>
public static class IntExtensions
{
    public static string ToCommaString(this long val) {
        return string.Format("{0:n0}", val);
    }

    public static string ToCommaString(this int val) {
        return ((long)val).ToCommaString();
    }
}

/*
 * Contract for reporting a line number and position, with HasLineInfo telling whether they are
 * available.
 */
namespace Newtonsoft.Json
{
    public interface IJsonLineInfo
    {
        bool HasLineInfo();

        int LineNumber { get; }

        int LinePosition { get; }
    }
}

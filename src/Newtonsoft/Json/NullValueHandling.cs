/*
 * Null values are either included (0) or ignored (1).
 */
namespace Newtonsoft.Json
{
    public enum NullValueHandling
    {
        Include,

        Ignore
    }
}

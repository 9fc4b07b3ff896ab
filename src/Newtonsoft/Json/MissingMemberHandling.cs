/*
 * A missing member is either ignored (0) or treated as an error (1).
 */
namespace Newtonsoft.Json
{
    public enum MissingMemberHandling
    {
        Ignore,

        Error
    }
}

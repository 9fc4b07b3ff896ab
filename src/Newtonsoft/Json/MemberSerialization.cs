/*
 * Members are serialized either unless opted out (OptOut, 0) or only when opted in (OptIn, 1).
 */
namespace Newtonsoft.Json
{
    public enum MemberSerialization
    {
        OptOut,

        OptIn
    }
}

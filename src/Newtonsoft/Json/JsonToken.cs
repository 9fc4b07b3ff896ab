/*
 * Token kinds a JSON reader can produce: start and end markers for objects, arrays and
 * constructors, property names, comments, raw text, scalars, dates and bytes. None is 0.
 */
namespace Newtonsoft.Json
{
    public enum JsonToken
    {
        None,

        StartObject,

        StartArray,

        StartConstructor,

        PropertyName,

        Comment,

        Raw,

        Integer,

        Float,

        String,

        Boolean,

        Null,

        Undefined,

        EndObject,

        EndArray,

        EndConstructor,

        Date,

        Bytes
    }
}

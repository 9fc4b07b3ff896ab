/*
 * Flags enum: None is 0, Objects 1 and Arrays 2, so All is 3 and covers both.
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum PreserveReferencesHandling
    {
        None = 0,

        Objects = 1,

        Arrays = 2,

        All = Objects | Arrays
    }
}

/*
 * Flags enum: Include is 0, and IgnoreAndPopulate is 3, the Ignore (1) and Populate (2) bits
 * together.
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum DefaultValueHandling
    {
        Include = 0,

        Ignore = 1,

        Populate = 2,

        IgnoreAndPopulate = Ignore | Populate
    }
}

/*
 * Either the default constructor rule or one that also allows a non-public default constructor.
 */
namespace Newtonsoft.Json
{
    public enum ConstructorHandling
    {
        Default,

        AllowNonPublicDefaultConstructor
    }
}

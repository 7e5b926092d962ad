/*
 * Marks an example object as the base class or the subclass.
 */
namespace RenleRa.Json.Examples
{
    public enum JNObjectType
    {
        BaseClass,
        SubClass
    }
}

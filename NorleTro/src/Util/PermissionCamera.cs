/*
 * Declares an empty internal class PermissionCamera with no members.
 */
namespace NorleTro.Util
{
    class PermissionCamera
    {
    }
}

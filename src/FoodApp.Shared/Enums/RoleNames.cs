/*
 * Role names as compile-time string constants, taken from Roles by nameof.
 */
namespace FoodApp.Shared.Enums
{
    public static class RoleNames
    {
        public const string Administrator = nameof(Roles.Administrator);
        public const string User = nameof(Roles.User);
    }
}

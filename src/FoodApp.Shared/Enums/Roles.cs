/*
 * Lists the roles; RoleNames derives its string constants from these member names.
 */
namespace FoodApp.Shared.Enums
{
    public enum Roles
    {
        Administrator,
        User,
    }
}

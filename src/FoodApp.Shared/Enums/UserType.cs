/*
 * Separates admin accounts from ordinary users; the values are 0 and 1.
 */
namespace FoodApp.Shared.Enums
{
    public enum UserType
    {
        Admin,
        User
    }
}

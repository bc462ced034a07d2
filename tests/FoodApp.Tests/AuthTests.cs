using Bunit;

namespace FoodApp.Tests;

public class AuthTests : AppTest
{
    [Fact]
    public async Task LogIn_ShowsTheKitchens()
    {
        var cut = await LoggedIn("/");
        cut.WaitForAssertion(() => Assert.Contains("Ajouter une cuisine", cut.Markup), TimeSpan.FromSeconds(10));
    }
}

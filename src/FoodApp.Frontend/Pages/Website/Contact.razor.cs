using Microsoft.AspNetCore.Components;

namespace FoodApp.Frontend.Pages.Website
{
    [Route("/Contact")]
    [Layout(typeof(Shared.WebsiteLayout))]
    public partial class Contact
    {
    }
}

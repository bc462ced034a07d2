/*
 * Loads the documentation section list in the user's language each time parameters are set, and
 * fetches one page when a section is selected. The language is passed as null when
 * UserContext.User is null.
 */
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FoodApp.Frontend.Pages.Website;

[Route("/Help")]
public partial class Help
{
    [Inject] UserContext UserContext { get; set; }
    [CascadingParameter] private Hubs Hubs { get; set; }
    private Dictionary<string, string> Sections = new();
    private string SelectedDocumentation = "";
    protected override async Task OnParametersSetAsync()
    {
        Sections = await Hubs.Users.GetDocumentationSections(UserContext, UserContext.User?.Language);
    }
    private async Task SelectSection(string section)
    {
        SelectedDocumentation = await Hubs.Users.GetDocumentationPage(UserContext, section, UserContext.User?.Language);
        // The page is fetched outside a lifecycle method, so a re-render is requested explicitly.
        StateHasChanged();
    }
}

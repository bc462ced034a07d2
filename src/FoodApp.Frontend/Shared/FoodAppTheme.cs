/*
 * Sets the primary, secondary, tertiary and tertiary-contrast colours of MudBlazor's light and
 * dark palettes; every other palette value keeps its default.
 */
using MudBlazor;

namespace FoodApp.Frontend.Shared;

public class FoodAppTheme : MudTheme
{
    public FoodAppTheme()
    {
        PaletteLight = new PaletteLight
        {
            Primary = "#2e7d32",
            Secondary = "#ef6c00",
            Tertiary = "#fff3e0",
            TertiaryContrastText = "#3e2723",
        };
        PaletteDark = new PaletteDark
        {
            Primary = "#66bb6a",
            Secondary = "#ffa726",
            Tertiary = "#1e2a1f",
            TertiaryContrastText = "#f1f8e9",
        };
    }
}

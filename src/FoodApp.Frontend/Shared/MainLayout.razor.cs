/*
 * Builds the app's outer layout by hand in BuildRenderTree rather than from Razor markup. It
 * renders the MudBlazor theme and service providers, a top app bar, and the routed page Body
 * inside a layout and paper wrapper. The app bar is filled in by BuildAppBarContent, which uses
 * RenderFab and RenderMenuItem for repeated pieces. State shared across these methods is the
 * signed-in user, copied from UserContext, and the dark-mode flag, read from browser local storage
 * in OnParametersSetAsync and written back by DarkModeChangedCallback whenever the theme provider
 * or the app-bar switch reports a change.
 */
using Blazored.LocalStorage;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace FoodApp.Frontend.Shared
{
    public class MainLayout : LayoutComponentBase
    {
        /// <summary>
        /// SVG markup strings handed unchanged to MudBlazor icon parameters (StartIcon, ThumbIcon,
        /// Icon).
        /// </summary>
        private const string KitchenIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M20 9V4c0-1.1-.9-2-2-2H6c-1.1 0-2 .9-2 2v5h16zM8 5h2v3H8V5zm-4 6v9c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2v-9H4zm6 6H8v-5h2v5z\"/></g></g>";
        private const string MeasuresIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M22 6.92l-1.41-1.41-2.85 3.21C15.68 6.4 12.83 5 9.61 5 6.72 5 4.07 6.16 2 8l1.42 1.42C5.12 7.93 7.27 7 9.61 7c2.74 0 5.09 1.26 6.77 3.24l-2.88 3.24-4-4L2 16.99l1.5 1.5 6-6.01 4 4 4.05-4.55c.75 1.35 1.25 2.9 1.44 4.55H21c-.22-2.3-.95-4.39-2.04-6.14L22 6.92z\"/>";
        private const string DarkModeIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M12,3c-4.97,0-9,4.03-9,9s4.03,9,9,9s9-4.03,9-9c0-0.46-0.04-0.92-0.1-1.36c-0.98,1.37-2.58,2.26-4.4,2.26 c-2.98,0-5.4-2.42-5.4-5.4c0-1.81,0.89-3.42,2.26-4.4C12.92,3.04,12.46,3,12,3L12,3z\"/>";
        private const string ProfileIcon = "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><g><circle cx=\"10\" cy=\"8\" r=\"4\"/><path d=\"M10.67,13.02C10.45,13.01,10.23,13,10,13c-2.42,0-4.68,0.67-6.61,1.82C2.51,15.34,2,16.32,2,17.35V20h9.26 C10.47,18.87,10,17.49,10,16C10,14.93,10.25,13.93,10.67,13.02z\"/><path d=\"M20.75,16c0-0.22-0.03-0.42-0.06-0.63l1.14-1.01l-1-1.73l-1.45,0.49c-0.32-0.27-0.68-0.48-1.08-0.63L18,11h-2l-0.3,1.49 c-0.4,0.15-0.76,0.36-1.08,0.63l-1.45-0.49l-1,1.73l1.14,1.01c-0.03,0.21-0.06,0.41-0.06,0.63s0.03,0.42,0.06,0.63l-1.14,1.01 l1,1.73l1.45-0.49c0.32,0.27,0.68,0.48,1.08,0.63L16,21h2l0.3-1.49c0.4-0.15,0.76-0.36,1.08-0.63l1.45,0.49l1-1.73l-1.14-1.01 C20.72,16.42,20.75,16.22,20.75,16z M17,18c-1.1,0-2-0.9-2-2s0.9-2,2-2s2,0.9,2,2S18.1,18,17,18z\"/></g></g>";
        private const string SubscriptionIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 8H4V6h16v2zm-2-6H6v2h12V2zm4 10v8c0 1.1-.9 2-2 2H4c-1.1 0-2-.9-2-2v-8c0-1.1.9-2 2-2h16c1.1 0 2 .9 2 2zm-6 4l-6-3.27v6.53L16 16z\"/>";
        private const string LogoutIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 7l-1.41 1.41L18.17 11H8v2h10.17l-2.58 2.58L17 17l5-5zM4 5h8V3H4c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h8v-2H4V5z\"/>";
        private const string HelpIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 17h-2v-2h2v2zm2.07-7.75l-.9.92C13.45 12.9 13 13.5 13 15h-2v-.5c0-1.1.45-2.1 1.17-2.83l1.24-1.26c.37-.36.59-.86.59-1.41 0-1.1-.9-2-2-2s-2 .9-2 2H8c0-2.21 1.79-4 4-4s4 1.79 4 4c0 .88-.36 1.68-.93 2.25z\"/>";

        [Inject]
        private UserContext UserContext { get; set; }
        [Inject]
        private ILocalStorageService LocalStorage { get; set; }

        /// <summary>
        /// Set only from UserContext.User when that is non-null, so once a user has been seen this
        /// code never clears it again; the profile menu renders only while it is non-null.
        /// </summary>
        private UserDto? _user;

        /// <summary>
        /// Drives both the theme provider and the app-bar switch; it is replaced from local storage
        /// on every parameter set.
        /// </summary>
        private bool _isDarkMode = false;

        /// <summary>
        /// Sequence numbers here are fixed constants per position, which Blazor's diffing relies
        /// on; each nested RenderFragment builder starts its own numbering at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Both this provider's IsDarkModeChanged and the switch's ValueChanged go to
            // DarkModeChangedCallback, so either source persists the choice and updates the shared
            // flag.
            builder.OpenComponent<MudThemeProvider>(0);
            builder.AddComponentParameter(1, "IsDarkMode", _isDarkMode);
            builder.AddComponentParameter(2, "IsDarkModeChanged", EventCallback.Factory.Create<bool>(this, DarkModeChangedCallback));
            builder.AddComponentParameter(3, "Theme", ActiveTheme);
            builder.CloseComponent();

            // Dialog, snackbar and popover providers are rendered once here so MudBlazor dialogs,
            // snackbars, menus and other popovers opened from any page have a host in the layout.
            builder.OpenComponent<MudDialogProvider>(4);
            builder.CloseComponent();
            builder.OpenComponent<MudSnackbarProvider>(5);
            builder.CloseComponent();
            builder.OpenComponent<MudPopoverProvider>(6);
            builder.CloseComponent();

            builder.OpenComponent<MudAppBar>(7);
            builder.AddComponentParameter(8, "Elevation", 0);
            builder.AddComponentParameter(9, "Dense", true);
            builder.AddComponentParameter(10, "Color", Color.Tertiary);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildAppBarContent);
            builder.CloseComponent();

            builder.OpenComponent<MudLayout>(12);
            // The page Body is nested inside MudLayout, then MudMainContent, then MudPaper; each
            // level is a separate lambda with its own builder.
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<MudMainContent>(0);
                // Negative top margin pulls the content up under the dense app bar.
                layout.AddAttribute(1, "style", "margin-top: -12px;");
                layout.AddAttribute(2, "ChildContent", (RenderFragment)(main =>
                {
                    main.OpenComponent<MudPaper>(0);
                    main.AddComponentParameter(1, "Class", "px-2");
                    main.AddComponentParameter(2, "Elevation", 0);
                    main.AddComponentParameter(3, "Style", "background-color: transparent;");
                    // The paper has no elevation and a transparent background, so it only
                    // contributes the px-2 horizontal padding around Body.
                    main.AddAttribute(4, "ChildContent", (RenderFragment)(paper => paper.AddContent(0, Body)));
                    main.CloseComponent();
                }));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits, in order, a logo link to the root path, a spacer that pushes the rest right, two
        /// navigation FABs, the dark-mode switch and, only when a user is known, the profile menu.
        /// </summary>
        private void BuildAppBarContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "h3");
            builder.AddAttribute(1, "class", "mt-2 d-flex align-items-center");
            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "class", "d-flex align-items-center");
            builder.AddAttribute(4, "href", "/");
            builder.OpenComponent<MudImage>(5);
            builder.AddComponentParameter(6, "Src", "/foodlogo.png");
            builder.AddComponentParameter(7, "Alt", "Food App");
            builder.AddComponentParameter(8, "Class", "m-2");
            builder.AddComponentParameter(9, "Height", 40);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<MudSpacer>(10);
            builder.CloseComponent();

            // Labels come from LanguagesExtensions.Txt with the UserContext on each render of the
            // app bar, so they follow whatever that context holds at render time.
            RenderFab(builder, 11, KitchenIcon, LanguagesExtensions.Txt("Kitchens", UserContext), "/Kitchen/");
            RenderFab(builder, 12, MeasuresIcon, LanguagesExtensions.Txt("Measures", UserContext), "/Tracker");

            builder.OpenComponent<MudSwitch<bool>>(13);
            builder.AddComponentParameter(14, "Value", _isDarkMode);
            builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<bool>(this, DarkModeChangedCallback));
            builder.AddComponentParameter(16, "Class", "mx-1");
            builder.AddComponentParameter(17, "Color", Color.Primary);
            builder.AddComponentParameter(18, "ThumbIcon", DarkModeIcon);
            builder.CloseComponent();

            if (_user != null)
            {
                // Copying into a local means the deferred render fragments below, which run when
                // MudMenu renders its activator and items, keep the reference that passed the null
                // check.
                var user = _user;

                builder.OpenComponent<MudMenu>(19);
                builder.AddComponentParameter(20, "AnchorOrigin", Origin.BottomLeft);
                builder.AddComponentParameter(21, "TransformOrigin", Origin.TopCenter);
                builder.AddAttribute(22, "ActivatorContent", (RenderFragment)(activator =>
                {
                    activator.OpenComponent<MudButton>(0);
                    activator.AddComponentParameter(1, "Variant", Variant.Text);
                    activator.AddAttribute(2, "ChildContent", (RenderFragment)(button =>
                    {
                        button.OpenComponent<MudAvatar>(0);
                        button.AddComponentParameter(1, "Class", "m-1");
                        button.AddComponentParameter(2, "Size", Size.Medium);
                        button.AddComponentParameter(3, "Color", Color.Secondary);
                        button.AddAttribute(4, "ChildContent", (RenderFragment)(avatar =>
                        {
                            avatar.OpenComponent<MudImage>(0);
                            avatar.AddComponentParameter(1, "Src", user.ProfilePicture);
                            avatar.AddComponentParameter(2, "Alt", user.DisplayName);
                            avatar.CloseComponent();
                        }));
                        button.CloseComponent();
                    }));
                    activator.CloseComponent();
                }));
                // Menu items take sequences 0 to 4 in this fragment; the divider sits at 3 between
                // Logout and Help.
                builder.AddAttribute(23, "ChildContent", (RenderFragment)(menu =>
                {
                    RenderMenuItem(menu, 0, "/User/ProfileEdit", ProfileIcon, LanguagesExtensions.Txt("Profile", UserContext));
                    RenderMenuItem(menu, 1, "/User/Subscriptions", SubscriptionIcon, LanguagesExtensions.Txt("Subscription", UserContext));
                    RenderMenuItem(menu, 2, "/User/Logout", LogoutIcon, LanguagesExtensions.Txt("Logout", UserContext));
                    menu.OpenComponent<MudDivider>(3);
                    menu.CloseComponent();
                    RenderMenuItem(menu, 4, "/Help", HelpIcon, LanguagesExtensions.Txt("Help", UserContext));
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Wraps the FAB in a region at the caller's sequence so its inner numbering 0 to 6 cannot
        /// clash with the caller's; for example the calls at 11 and 12 both open their MudFab at 0
        /// inside separate regions.
        /// </summary>
        private static void RenderFab(RenderTreeBuilder builder, int sequence, string icon, string title, string href)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudFab>(0);
            builder.AddComponentParameter(1, "Size", Size.Small);
            builder.AddComponentParameter(2, "Class", "mx-1");
            builder.AddComponentParameter(3, "Color", Color.Primary);
            builder.AddComponentParameter(4, "StartIcon", icon);
            builder.AddComponentParameter(5, "Title", title);
            builder.AddComponentParameter(6, "Href", href);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same region technique as RenderFab; the item content is the icon, a space, then the
        /// text.
        /// </summary>
        private static void RenderMenuItem(RenderTreeBuilder builder, int sequence, string href, string icon, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudMenuItem>(0);
            builder.AddComponentParameter(1, "Href", href);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudIcon>(0);
                item.AddComponentParameter(1, "Icon", icon);
                item.CloseComponent();
                item.AddContent(2, " ");
                item.AddContent(3, text);
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Runs on each parameter set, not just first render, so the dark-mode flag is re-read from
        /// local storage every time.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // A null UserContext.User leaves any earlier _user in place rather than clearing it.
            if (UserContext.User != null)
            {
                _user = UserContext.User;
            }

            var result = await LocalStorage.GetItemAsync<bool>("isDarkMode");

            _isDarkMode = result;
        }
        /// <summary>
        /// Invoked through EventCallback created with this component as receiver, so Blazor
        /// re-renders the layout after the task completes and the new flag reaches the theme and
        /// switch.
        /// </summary>
        private async Task DarkModeChangedCallback(bool isDarkMode)
        {
            // The value is stored before the field changes, so a later OnParametersSetAsync that
            // re-reads the key gets the new value instead of reverting the switch.
            await LocalStorage.SetItemAsync("isDarkMode", isDarkMode);

            _isDarkMode = isDarkMode;

        }

        /// <summary>
        /// Created once per layout instance and passed as the Theme parameter on every render.
        /// </summary>
        private MudTheme ActiveTheme = new FoodAppTheme();
    }
}

/*
 * Renders the page for one menu of a kitchen, building the render tree by hand in C# rather than
 * from Razor markup. OnParametersSetAsync loads the menu and the kitchen through the Kitchens hub
 * and then rebuilds the breadcrumbs, and BuildRenderTree shows a not-found alert until both are
 * loaded. Once they are, the page nests RenderMenuHeader, RenderMenuContent, RenderRecipes and
 * RenderMenuRecipe, passing each one as a RenderFragment. Three bool fields, set by the header
 * checkboxes, decide whether ingredients and the shopping list column are shown and what
 * ShoppingList receives. For kitchen admins, an edit button runs UpdateMenu, which saves the
 * result of a dialog and swaps in the returned menu.
 */
using FoodApp.Frontend.Components;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using static FoodApp.Shared.Interfaces.LanguagesExtensions;

// ReSharper disable NullCoalescingConditionIsAlwaysNotNullAccordingToAPIContract

namespace FoodApp.Frontend.Pages.Kitchen
{
    /// <summary>
    /// The int constraints mean a URL with a non-numeric kitchen or menu segment never reaches this
    /// page.
    /// </summary>
    [Route("/Kitchen/{KitchenId:int}/Menu/{MenuId:int}")]
    public class MenuView : ComponentBase
    {
        /// <summary>
        /// The same user context goes to every hub call, every Txt lookup and the admin check.
        /// </summary>
        [Inject]
        private UserContext UserContext { get; set; } = null!;
        [Inject]
        private ISnackbar Snackbar { get; set; } = null!;
        [Inject]
        private IDialogService DialogService { get; set; } = null!;
        /// <summary>
        /// If this cascading value is missing or its Kitchens connection is down,
        /// OnParametersSetAsync loads nothing and the page keeps showing the not-found alert.
        /// </summary>
        [CascadingParameter]
        private Hubs Hubs { get; set; } = null!;
        [Parameter]
        public int KitchenId { get; set; }
        [Parameter]
        public int MenuId { get; set; }
        /// <summary>
        /// Stays null until loading finishes, and also when the hub returns no matching menu;
        /// UpdateMenu replaces it with the saved object.
        /// </summary>
        private Menu? menu { get; set; }
        private FoodApp.Shared.Entities.Kitchen? kitchenMaster { get; set; }
        /// <summary>
        /// First assigned by RefreshBreadcrumb at the end of OnParametersSetAsync.
        /// </summary>
        private List<BreadcrumbItem> breadcrumbs { get; set; } = null!;

        /// <summary>
        /// The sequence numbers are hard-coded literals because Blazor's diff matches frames
        /// between renders by them. The helper methods use number ranges that fall between the ones
        /// used here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This also covers the time before the first load completes, so the alert can flash
            // briefly while the data is still loading.
            if (menu == null || kitchenMaster == null)
            {
                builder.OpenComponent<MudAlert>(0);
                builder.AddComponentParameter(1, "Severity", Severity.Error);
                // The cast picks the RenderFragment overload of AddAttribute; a bare lambda would
                // be ambiguous.
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(3, Txt("NotFound", UserContext))));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<PageTitle>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(6, Txt("Menu", UserContext));
                title.AddContent(7, " | ");
                // The lambda runs later, during the same render, after the null check above has
                // already passed, which is why the null-forgiving operator holds.
                title.AddContent(8, menu!.Name);
            }));
            builder.CloseComponent();

            builder.OpenComponent<KitchenBreadcrumbsHeader>(10);
            builder.AddComponentParameter(11, "Breadcrumbs", breadcrumbs);
            // The header component receives its extra links as one comma-separated string.
            builder.AddComponentParameter(12, "Links", "Ingredients,Recipes");
            builder.AddComponentParameter(13, "KitchenId", KitchenId);
            builder.CloseComponent();

            builder.OpenComponent<MudContainer>(15);
            builder.AddComponentParameter(16, "MaxWidth", MaxWidth.Medium);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudPaper>(18);
                container.AddComponentParameter(19, "Class", "p-4");
                container.AddComponentParameter(20, "Elevation", 0);
                container.AddAttribute(21, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudStack>(22);
                    paper.AddComponentParameter(23, "Row", false);
                    paper.AddComponentParameter(24, "Spacing", 0);
                    paper.AddComponentParameter(25, "AlignItems", AlignItems.Center);
                    paper.AddComponentParameter(26, "Justify", Justify.FlexStart);
                    // The method group is passed as the stack's child content, so RenderMenuHeader
                    // receives the stack's builder.
                    paper.AddAttribute(27, "ChildContent", (RenderFragment)RenderMenuHeader);
                    paper.CloseComponent();

                    paper.OpenComponent<MudGrid>(82);
                    paper.AddAttribute(83, "ChildContent", (RenderFragment)RenderMenuContent);
                    paper.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the title row (the name plus an edit button for admins), the description, three
        /// option checkboxes and an optional date range.
        /// </summary>
        private void RenderMenuHeader(RenderTreeBuilder header)
        {
            header.OpenComponent<MudStack>(28);
            header.AddComponentParameter(29, "Class", "mt-3");
            header.AddComponentParameter(30, "Row", true);
            header.AddComponentParameter(31, "AlignItems", AlignItems.Center);
            header.AddAttribute(32, "ChildContent", (RenderFragment)(titleRow =>
            {
                titleRow.OpenComponent<MudText>(33);
                titleRow.AddComponentParameter(34, "Typo", Typo.h5);
                titleRow.AddAttribute(35, "ChildContent", (RenderFragment)(name =>
                {
                    name.OpenElement(36, "strong");
                    name.AddContent(37, menu!.Name);
                    name.CloseElement();
                }));
                titleRow.CloseComponent();

                // Only users that the kitchen reports as admins get the edit button.
                if (kitchenMaster!.IsAdminUser(UserContext))
                {
                    titleRow.OpenComponent<MudFab>(38);
                    titleRow.AddComponentParameter(39, "Class", "noprint mx-2");
                    titleRow.AddComponentParameter(40, "StartIcon", Icons.Material.Filled.Edit);
                    titleRow.AddComponentParameter(41, "Color", Color.Secondary);
                    titleRow.AddComponentParameter(42, "Size", Size.Small);
                    // Creating the callback with this as receiver makes Blazor re-render this
                    // component after UpdateMenu's task completes, so the new name shows without
                    // an explicit StateHasChanged.
                    titleRow.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateMenu));
                    titleRow.CloseComponent();
                }
            }));
            header.CloseComponent();

            header.OpenComponent<MudText>(45);
            header.AddComponentParameter(46, "Typo", Typo.h6);
            header.AddComponentParameter(47, "Color", Color.Secondary);
            header.AddAttribute(48, "ChildContent", (RenderFragment)(description => description.AddContent(49, menu!.Description)));
            header.CloseComponent();

            // Each checkbox is bound by hand: Value supplies the field and ValueChanged writes it
            // back. The resulting EventCallback re-renders the page, so the grid and ShoppingList
            // pick up the change.
            header.OpenComponent<MudCheckBox<bool>>(51);
            header.AddComponentParameter(52, "Size", Size.Small);
            header.AddComponentParameter(53, "Class", "noprint");
            header.AddComponentParameter(54, "Label", Txt("ShowIngredients", UserContext));
            header.AddComponentParameter(55, "Color", Color.Secondary);
            header.AddComponentParameter(56, "Value", showIngredients);
            header.AddComponentParameter(57, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => showIngredients = value));
            header.CloseComponent();

            header.OpenComponent<MudCheckBox<bool>>(59);
            header.AddComponentParameter(60, "Size", Size.Small);
            header.AddComponentParameter(61, "Class", "noprint");
            header.AddComponentParameter(62, "Label", Txt("ShowShoppingList", UserContext));
            header.AddComponentParameter(63, "Color", Color.Secondary);
            header.AddComponentParameter(64, "Value", showShoppingList);
            header.AddComponentParameter(65, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => showShoppingList = value));
            header.CloseComponent();

            header.OpenComponent<MudCheckBox<bool>>(67);
            header.AddComponentParameter(68, "Size", Size.Small);
            header.AddComponentParameter(69, "Class", "noprint");
            // This flag is only forwarded to ShoppingList, so it has a visible effect only while
            // the shopping list is shown.
            header.AddComponentParameter(70, "Label", Txt("BaseShoppingListOnInventory", UserContext));
            header.AddComponentParameter(71, "Color", Color.Secondary);
            header.AddComponentParameter(72, "Value", takeInventoryIntoAccount);
            header.AddComponentParameter(73, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => takeInventoryIntoAccount = value));
            header.CloseComponent();

            // The range is drawn only when both dates are set; a start or end date on its own
            // shows nothing.
            if (menu!.StartDate.HasValue && menu.EndDate.HasValue)
            {
                header.OpenComponent<MudText>(74);
                header.AddComponentParameter(75, "Color", Color.Secondary);
                header.AddAttribute(76, "ChildContent", (RenderFragment)(period =>
                {
                    period.AddContent(77, "Du ");
                    period.AddContent(78, (object?)menu.StartDate);
                    period.AddContent(79, " au ");
                    period.AddContent(80, (object?)menu.EndDate);
                }));
                header.CloseComponent();
            }
        }

        /// <summary>
        /// Builds two columns. The recipe column takes the full width at the sm breakpoint unless
        /// the shopping list is shown, in which case it takes half.
        /// </summary>
        private void RenderMenuContent(RenderTreeBuilder grid)
        {
            grid.OpenComponent<MudItem>(84);
            grid.AddComponentParameter(85, "xs", 12);
            grid.AddComponentParameter(86, "sm", showShoppingList ? 6 : 12);
            grid.AddAttribute(87, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(88);
                item.AddComponentParameter(89, "Row", false);
                item.AddComponentParameter(90, "Justify", Justify.Center);
                item.AddComponentParameter(91, "AlignItems", AlignItems.Start);
                item.AddAttribute(92, "ChildContent", (RenderFragment)RenderRecipes);
                item.CloseComponent();
            }));
            grid.CloseComponent();

            if (showShoppingList)
            {
                grid.OpenComponent<MudItem>(148);
                grid.AddComponentParameter(149, "xs", 12);
                grid.AddComponentParameter(150, "md", 6);
                grid.AddAttribute(151, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<ShoppingList>(152);
                    // Keying on the menu object ties the ShoppingList instance to that object.
                    // When menu is replaced after a save or a reload, Blazor discards the old
                    // instance and creates a new one instead of reusing it with new parameters.
                    item.SetKey(menu);
                    item.AddComponentParameter(153, "KitchenId", KitchenId);
                    item.AddComponentParameter(154, "MenuId", MenuId);
                    item.AddComponentParameter(155, "TakeInventoryIntoAccount", takeInventoryIntoAccount);
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }
        }

        /// <summary>
        /// Draws a heading, then a row for each menu recipe with an avatar and text, followed by
        /// that recipe's scaled ingredient list when showIngredients is set.
        /// </summary>
        private void RenderRecipes(RenderTreeBuilder recipes)
        {
            recipes.OpenComponent<MudText>(93);
            recipes.AddComponentParameter(94, "Typo", Typo.h6);
            recipes.AddComponentParameter(95, "Color", Color.Primary);
            recipes.AddAttribute(96, "ChildContent", (RenderFragment)(title => title.AddContent(97, Txt("Recipes", UserContext))));
            recipes.CloseComponent();

            // Recipes appear in the order the hub returned them.
            foreach (var ri in menu!.MenuRecipes)
            {
                recipes.OpenComponent<MudStack>(98);
                recipes.AddComponentParameter(99, "Row", true);
                recipes.AddComponentParameter(100, "AlignItems", AlignItems.Center);
                recipes.AddAttribute(101, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<AvatarRecipeImage>(102);
                    row.AddComponentParameter(103, "SizePx", 100);
                    row.AddComponentParameter(104, "RecipeId", ri.RecipeId);
                    row.CloseComponent();

                    row.OpenComponent<MudText>(106);
                    row.AddComponentParameter(107, "Typo", Typo.body1);
                    row.AddAttribute(108, "ChildContent", (RenderFragment)(text => RenderMenuRecipe(text, ri)));
                    row.CloseComponent();
                }));
                recipes.CloseComponent();

                if (showIngredients)
                {
                    recipes.OpenComponent<MudText>(139);
                    recipes.AddComponentParameter(140, "Typo", Typo.body2);
                    recipes.AddAttribute(141, "ChildContent", (RenderFragment)(ingredients =>
                    {
                        foreach (var ingredient in ri.Recipe.RecipeIngredients)
                        {
                            ingredients.OpenComponent<MudText>(142);
                            ingredients.AddComponentParameter(143, "Typo", Typo.body2);
                            ingredients.AddAttribute(144, "ChildContent", (RenderFragment)(line =>
                            {
                                // Scales the recipe's quantity to the portions planned in the
                                // menu, and a missing value on either side counts as 1. Example:
                                // 200 for a 4-portion recipe planned for 6 portions gives 200 × (6
                                // / 4) = 300. If both values are missing, the quantity stays at
                                // 200.
                                var quantity = ingredient.Quantity * (ri.Portions.GetValueOrDefault(1m) / ri.Recipe.NumberOfPortions.GetValueOrDefault(1m));
                                // Unit-specific formatting is left to the quantity type, which
                                // also receives the user context.
                                line.AddContent(145, ingredient.QuantityType.GetFormattedQuantity(quantity, UserContext));
                                line.AddContent(146, " | ");
                                // The null-conditional access lets a line without a linked
                                // ingredient still show its quantity instead of throwing.
                                line.AddContent(147, ingredient.Ingredient?.Name);
                            }));
                            ingredients.CloseComponent();
                        }
                    }));
                    recipes.CloseComponent();
                }
            }
        }

        /// <summary>
        /// Writes the bold portion count, a link to the recipe's page inside the app, an optional
        /// external-link icon, an optional info caption and the rating.
        /// </summary>
        private void RenderMenuRecipe(RenderTreeBuilder text, MenuRecipe ri)
        {
            text.OpenElement(109, "strong");
            text.AddContent(110, ri.Portions);
            text.AddContent(111, " ");
            text.AddContent(112, Txt("portions", UserContext));
            text.AddContent(113, " | ");
            text.CloseElement();

            text.OpenComponent<MudLink>(115);
            text.AddComponentParameter(116, "Href", $"/Kitchen/{KitchenId}/Recipe/{ri.RecipeId}");
            text.AddAttribute(117, "ChildContent", (RenderFragment)(link => link.AddContent(118, ri.Recipe.Name)));
            text.CloseComponent();

            // Only a value that UrlsHelper.IsWebLink accepts becomes an anchor. It opens in a new
            // tab, and noopener noreferrer keeps the new page from reaching window.opener and
            // sends no referrer.
            if (UrlsHelper.IsWebLink(ri.Recipe.ExternalLink))
            {
                text.OpenElement(119, "a");
                text.AddAttribute(120, "href", ri.Recipe.ExternalLink);
                text.AddAttribute(121, "target", "_blank");
                text.AddAttribute(121, "rel", "noopener noreferrer");
                text.AddAttribute(122, "class", "ml-2 noprint");
                text.OpenComponent<MudIcon>(123);
                text.AddComponentParameter(124, "Color", Color.Primary);
                text.AddComponentParameter(125, "Icon", Icons.Material.Filled.OpenInNew);
                text.AddComponentParameter(126, "Size", Size.Small);
                text.CloseComponent();
                text.CloseElement();
            }

            // Both branches end with a line break, so the rating always starts on its own line;
            // when info is present it is also placed on its own line.
            if (!string.IsNullOrEmpty(ri.Info))
            {
                text.AddMarkupContent(127, "<br>");
                text.OpenComponent<MudText>(128);
                text.AddComponentParameter(129, "Typo", Typo.caption);
                text.AddComponentParameter(130, "Color", Color.Secondary);
                text.AddAttribute(131, "ChildContent", (RenderFragment)(info => info.AddContent(132, ri.Info)));
                text.CloseComponent();
                text.AddMarkupContent(133, "<br>");
            }
            else
            {
                text.AddMarkupContent(134, "<br>");
            }

            if (ri.Recipe.Rating.HasValue)
            {
                text.OpenComponent<MudRating>(135);
                // The rating is shown read-only on a scale of seven.
                text.AddComponentParameter(136, "MaxValue", 7);
                text.AddComponentParameter(137, "SelectedValue", ri.Recipe.Rating.Value);
                text.AddComponentParameter(138, "ReadOnly", true);
                text.CloseComponent();
            }
        }

        /// <summary>
        /// Runs on first load and again whenever the route parameters change, for example when
        /// navigating to another menu. If the hub is unavailable, the method returns early and
        /// keeps whatever was loaded before.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (Hubs is not { Kitchens.IsConnected: true } || UserContext == null) return;

            // The hub returns a sequence, and only its first element is used; an empty result
            // leaves menu null, which shows the not-found alert.
            menu = (await Hubs.Kitchens.GetMenus(UserContext, KitchenId, MenuId)).FirstOrDefault();

            kitchenMaster = await Hubs.Kitchens.GetKitchenMaster(UserContext, KitchenId);

            RefreshBreadcrumb();
        }
        /// <summary>
        /// The last crumb is the current menu, with no link and the disabled flag set. It is
        /// rebuilt after loading and after a save so a renamed menu shows there, and its label is
        /// empty when no menu is loaded.
        /// </summary>
        private void RefreshBreadcrumb()
        {
            breadcrumbs =
            [
                new BreadcrumbItem(Txt("Home", UserContext), "/", false, Icons.Material.Filled.Home)
                    ,
                new BreadcrumbItem(Txt("Kitchen", UserContext), $"/Kitchen/{KitchenId}", false, Icons.Material.Filled.Restaurant)
                    ,
                new BreadcrumbItem(Txt("Menus", UserContext), $"/Kitchen/{KitchenId}/Menus", false, Icons.Material.Filled.List)
                    ,
                new BreadcrumbItem(menu?.Name ?? string.Empty, null, true, Icons.Material.Filled.RestaurantMenu)
            ];
        }
        /// <summary>
        /// Fetches the kitchen's recipes so the edit dialog can list them, then opens the dialog on
        /// the current menu. A null result changes nothing; otherwise the saved menu returned by
        /// the hub replaces the local one.
        /// </summary>
        private async Task UpdateMenu()
        {
            var recipes = await Hubs.Kitchens.GetRecipes(UserContext, KitchenId, null);
            var updated = await Dialogs.ShowEditMenuDialog(UserContext, DialogService, menu!, recipes);

            if (updated != null)
            {
                menu = await Hubs.Kitchens.SaveMenu(UserContext, updated);

                RefreshBreadcrumb();

                // The confirmation text uses the name from the saved menu, not from the dialog
                // result.
                var s = Txt("MenuXModified", UserContext, menu.Name!);
                Snackbar.Add(s, Severity.Success);
            }
        }
        /// <summary>
        /// With these defaults, the recipe column starts at full width with ingredients hidden, and
        /// inventory is counted once the shopping list is opened.
        /// </summary>
        private bool takeInventoryIntoAccount = true;
        private bool showIngredients = false;
        private bool showShoppingList = false;
    }
}

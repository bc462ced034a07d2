/*
 * Shows one recipe of one kitchen as a page whose render tree is built by hand in code.
 * OnParametersSetAsync loads the recipe, its image, the kitchen's ingredient list and the kitchen
 * master through the Kitchens hub, and the page renders only a title until both recipe and
 * kitchenMaster are set. The Render methods nest through RenderTreeBuilder regions and read shared
 * fields: the recipe, the image, isLoading and four boolean switches. Admin users of the kitchen
 * get buttons that open dialogs, save through the hub, swap the returned recipe or ingredient into
 * those fields, rebuild the breadcrumbs and show a snackbar.
 */
using Blazor.Analytics;
using FoodApp.Frontend.Components;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Extensions;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Globalization;
using System.Net;

namespace FoodApp.Frontend.Pages.Kitchen
{
    /// <summary>
    /// Both route segments carry an int constraint, so a URL whose kitchen or recipe segment is not
    /// an integer does not match this page.
    /// </summary>
    [Route("/Kitchen/{KitchenId:int}/Recipe/{RecipeId:int}")]
    public class RecipeView : ComponentBase
    {
        [Inject]
        private UserContext UserContext { get; set; } = null!;
        [Inject]
        private IDialogService DialogService { get; set; } = null!;
        [Inject]
        private ISnackbar Snackbar { get; set; } = null!;
        [Inject]
        private IJSRuntime JSRuntime { get; set; } = null!;
        [Inject]
        private IAnalytics Analytics { get; set; } = null!;
        /// <summary>
        /// OnParametersSetAsync returns without loading anything while this is null or its Kitchens
        /// connection is down.
        /// </summary>
        [CascadingParameter]
        private Hubs Hubs { get; set; } = null!;
        [Parameter]
        public int RecipeId { get; set; }
        [Parameter]
        public int KitchenId { get; set; }
        /// <summary>
        /// Stays null until loaded, or when the hub returns no recipe; BuildRenderTree stops after
        /// the page title in that case.
        /// </summary>
        private Recipe? recipe { get; set; }
        /// <summary>
        /// The kitchen's full ingredient list, not just this recipe's. It is handed to the edit
        /// dialog and is where stock updates find and replace the ingredient entity.
        /// </summary>
        private List<Ingredient> Ingredients { get; set; } = [];
        /// <summary>
        /// Scratch state written during rendering so that each section heading is emitted once;
        /// RenderIngredients resets it at the start of every pass.
        /// </summary>
        private string lastSection = string.Empty;
        private List<BreadcrumbItem> breadcrumbs { get; set; } = [];
        /// <summary>
        /// Each of these four flags is flipped by its MudSwitch and read on the next render. Only
        /// the nutrition one is offered to non-admin users.
        /// </summary>
        private bool showMissingIngredients { get; set; } = false;
        private bool showIngredientsNotes { get; set; } = false; 
        private bool showShoppingList { get; set; } = false;
        private bool showNutritionalValues { get; set; } = false;
        /// <summary>
        /// Only used for the IsAdminUser check that decides whether the edit buttons and three of
        /// the switches are rendered.
        /// </summary>
        private FoodApp.Shared.Entities.Kitchen? kitchenMaster { get; set; } = null;
        private RecipeImage? recipeImage { get; set; } = null;
        /// <summary>
        /// True while a translation request runs. It shows a progress bar and disables every action
        /// button and switch.
        /// </summary>
        private bool isLoading { get; set; } = false;
        /// <summary>
        /// Reloaded after loading, after an image update and after a translation.
        /// </summary>
        private IUserBff.SubscriptionDto? subscription { get; set; } = null;

        /// <summary>
        /// Sequence numbers are fixed literals so the diffing can match frames between renders.
        /// Nested fragments and regions start their own numbering at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This plain title is rendered even before data arrives, so the tab has a title during
            // loading.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Recipe".Txt(UserContext))));
            builder.CloseComponent();

            // Every Render method below dereferences recipe and kitchenMaster with the
            // null-forgiving operator and relies on this guard having passed.
            if (recipe == null || kitchenMaster == null) return;

            builder.OpenComponent<PageTitle>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(0, "Recipe".Txt(UserContext));
                title.AddContent(1, " | ");
                title.AddContent(2, recipe.Name);
            }));
            builder.CloseComponent();

            builder.OpenComponent<KitchenBreadcrumbsHeader>(4);
            builder.AddComponentParameter(5, "Breadcrumbs", breadcrumbs);
            // Passed as one comma-separated string.
            builder.AddComponentParameter(6, "Links", "Ingredients,Menus");
            builder.AddComponentParameter(7, "KitchenId", KitchenId);
            builder.CloseComponent();

            builder.OpenComponent<MudContainer>(8);
            builder.AddComponentParameter(9, "MaxWidth", MaxWidth.Medium);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudPaper>(0);
                container.AddComponentParameter(1, "Class", "p-3 mb-3");
                container.AddComponentParameter(2, "Elevation", 0);
                container.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudGrid>(0);
                    paper.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
                    {
                        // The first grid row pairs the image with the header. The second pairs the
                        // ingredient column with the preparation text.
                        RenderGridItem(grid, 0, "d-flex align-items-center justify-content-center", RenderRecipeImage);
                        RenderGridItem(grid, 1, null, RenderRecipeHeader);
                    }));
                    paper.CloseComponent();

                    paper.OpenComponent<MudGrid>(2);
                    paper.AddAttribute(3, "ChildContent", (RenderFragment)(grid =>
                    {
                        RenderGridItem(grid, 0, null, RenderIngredients);
                        RenderGridItem(grid, 1, null, RenderPreparation);
                    }));
                    paper.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The region gives each call its own sequence space, so the inner numbers 0 to 5 do not
        /// clash when the helper runs twice under the same parent. Items span the full row at xs
        /// and half the row from sm upward.
        /// </summary>
        private static void RenderGridItem(RenderTreeBuilder builder, int sequence, string? cssClass, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "sm", 6);
            builder.AddComponentParameter(3, "md", 6);
            // The Class parameter is added only when a class is given, so a null argument leaves
            // MudItem's default untouched.
            if (cssClass != null)
            {
                builder.AddComponentParameter(4, "Class", cssClass);
            }
            builder.AddAttribute(5, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The avatar is emitted once per breakpoint, each inside an inverted MudHidden, so the
        /// screen shows only the size for the current width. At Xs, where the grid item spans the
        /// whole row, it is 400 px; at Sm it is 250 px. A separate 200 px copy sits in the
        /// printonly block.
        /// </summary>
        private void RenderRecipeImage(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "noprint");
            RenderResponsiveImage(builder, 2, Breakpoint.Xs, 400);
            RenderResponsiveImage(builder, 3, Breakpoint.Sm, 250);
            RenderResponsiveImage(builder, 4, Breakpoint.Md, 300);
            RenderResponsiveImage(builder, 5, Breakpoint.Lg, 350);
            RenderResponsiveImage(builder, 6, Breakpoint.XlAndUp, 400);
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "printonly");
            RenderImage(builder, 9, 200);
            builder.CloseElement();
        }

        private void RenderResponsiveImage(RenderTreeBuilder builder, int sequence, Breakpoint breakpoint, int sizePx)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudHidden>(0);
            builder.AddComponentParameter(1, "Breakpoint", breakpoint);
            // With Invert set, MudHidden shows its content only at the given breakpoint instead of
            // hiding it there.
            builder.AddComponentParameter(2, "Invert", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(hidden => RenderImage(hidden, 0, sizePx)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderImage(RenderTreeBuilder builder, int sequence, int sizePx)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<AvatarRecipeImageRaw>(0);
            builder.AddComponentParameter(1, "SizePx", sizePx);
            builder.AddComponentParameter(2, "RecipeImage", recipeImage);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Stacks the title line, an optional progress bar, the category, the three timing lines
        /// and an optional read-only rating vertically.
        /// </summary>
        private void RenderRecipeHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", false);
            builder.AddComponentParameter(2, "Spacing", 0);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudText>(0);
                stack.AddComponentParameter(1, "Typo", Typo.h5);
                stack.AddAttribute(2, "ChildContent", (RenderFragment)RenderTitleAndActions);
                stack.CloseComponent();

                if (isLoading)
                {
                    stack.OpenComponent<MudProgressLinear>(3);
                    stack.AddComponentParameter(4, "Indeterminate", true);
                    stack.CloseComponent();
                }

                stack.OpenComponent<MudText>(5);
                stack.AddComponentParameter(6, "Typo", Typo.h6);
                stack.AddComponentParameter(7, "Color", Color.Secondary);
                stack.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, recipe!.Category)));
                stack.CloseComponent();

                stack.OpenComponent<MudStack>(9);
                stack.AddComponentParameter(10, "Row", true);
                stack.AddComponentParameter(11, "Spacing", 2);
                stack.AddAttribute(12, "ChildContent", (RenderFragment)(timings =>
                {
                    RenderTiming(timings, 0, "PreparationSteps", recipe!.PrepTime, " minutes.");
                    RenderTiming(timings, 1, "CookTime", recipe.CookTime, " minutes.");
                    RenderTiming(timings, 2, "Portions", recipe.NumberOfPortions, null);
                }));
                stack.CloseComponent();

                // The rating widget is skipped when there is no rating or when it is 0 or less.
                if (recipe!.Rating.HasValue && recipe.Rating.Value > 0)
                {
                    stack.OpenComponent<MudRating>(13);
                    stack.AddComponentParameter(14, "MaxValue", 7);
                    stack.AddComponentParameter(15, "SelectedValue", recipe.Rating.GetValueOrDefault());
                    stack.AddComponentParameter(16, "ReadOnly", true);
                    stack.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits the name, an external-link icon when UrlsHelper accepts the link, and then the
        /// admin buttons and switches as siblings of the strong element inside the h5 text.
        /// </summary>
        private void RenderTitleAndActions(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "strong");
            builder.AddAttribute(1, "class", "mr-2");
            builder.AddContent(2, recipe!.Name);
            if (UrlsHelper.IsWebLink(recipe.ExternalLink))
            {
                builder.OpenElement(3, "a");
                builder.AddAttribute(4, "href", recipe.ExternalLink);
                builder.AddAttribute(5, "target", "_blank");
                // The link opens a new tab, and noopener keeps that tab from reaching this page
                // through window.opener.
                builder.AddAttribute(6, "rel", "noopener noreferrer");
                builder.AddAttribute(7, "class", "ml-2 noprint");
                builder.OpenComponent<MudIcon>(8);
                builder.AddComponentParameter(9, "Color", Color.Primary);
                builder.AddComponentParameter(10, "Icon", Icons.Material.Filled.OpenInNew);
                builder.AddComponentParameter(11, "Size", Size.Small);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            // Non-admin users see only the nutritional values switch.
            if (kitchenMaster!.IsAdminUser(UserContext))
            {
                RenderActionButton(builder, 11, Icons.Material.Filled.Image, UpdateRecipeImage);
                RenderActionButton(builder, 12, Icons.Material.Filled.Edit, UpdateRecipe);
                RenderActionButton(builder, 13, Icons.Material.Filled.Translate, TranslateRecipe);
                RenderSwitch(builder, 14, "ShowMissingIngredients", showMissingIngredients, value => showMissingIngredients = value);
                RenderSwitch(builder, 15, "ShowIngredientsNotes", showIngredientsNotes, value => showIngredientsNotes = value);
                RenderSwitch(builder, 16, "ShowShoppingList", showShoppingList, value => showShoppingList = value);
            }
            RenderSwitch(builder, 17, "ShowNutritionalValues", showNutritionalValues, value => showNutritionalValues = value);
        }

        /// <summary>
        /// Disabled follows isLoading, so no second action can start while a translation is
        /// running. Creating the callback with this as receiver makes the component re-render after
        /// the handler's task completes.
        /// </summary>
        private void RenderActionButton(RenderTreeBuilder builder, int sequence, string icon, Func<Task> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudFab>(0);
            builder.AddComponentParameter(1, "Disabled", isLoading);
            builder.AddComponentParameter(2, "Class", "noprint");
            builder.AddComponentParameter(3, "StartIcon", icon);
            builder.AddComponentParameter(4, "Color", Color.Secondary);
            builder.AddComponentParameter(5, "Size", Size.Small);
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// ValueChanged runs setValue, which writes the matching flag field. Because the callback's
        /// receiver is this page, the page re-renders and the flag takes effect at once.
        /// </summary>
        private void RenderSwitch(RenderTreeBuilder builder, int sequence, string labelKey, bool value, Action<bool> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudSwitch<bool>>(0);
            builder.AddComponentParameter(1, "Disabled", isLoading);
            builder.AddComponentParameter(2, "Class", "noprint");
            builder.AddComponentParameter(3, "Label", labelKey.Txt(UserContext));
            builder.AddComponentParameter(4, "Color", Color.Secondary);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the text from Txt for the key in bold with a colon, then the value, then the
        /// suffix if one is given. For example, a CookTime of 20 gives the label, ": 20" and "
        /// minutes.". Portions pass a null suffix and show only the number.
        /// </summary>
        private void RenderTiming(RenderTreeBuilder builder, int sequence, string labelKey, object? value, string? suffix)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Color", Color.Secondary);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(0, "strong");
                text.AddContent(1, labelKey.Txt(UserContext));
                text.AddContent(2, ":");
                text.CloseElement();
                text.AddContent(3, " ");
                text.AddContent(4, value);
                if (suffix != null)
                {
                    text.AddContent(5, suffix);
                }
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shows either the ShoppingList component or the grouped ingredient lines. The nutritional
        /// values block is appended in both cases.
        /// </summary>
        private void RenderIngredients(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", false);
            builder.AddComponentParameter(2, "Justify", Justify.Center);
            builder.AddComponentParameter(3, "AlignItems", AlignItems.Start);
            builder.AddComponentParameter(4, "Spacing", 1);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(stack =>
            {
                if (showShoppingList)
                {
                    stack.OpenComponent<ShoppingList>(0);
                    stack.AddComponentParameter(1, "KitchenId", KitchenId);
                    stack.AddComponentParameter(2, "RecipeId", RecipeId);
                    // The missing-ingredients switch is passed through to the shopping list as
                    // well.
                    stack.AddComponentParameter(3, "TakeInventoryIntoAccount", showMissingIngredients);
                    stack.CloseComponent();
                }
                else
                {
                    stack.OpenComponent<MudText>(4);
                    stack.AddComponentParameter(5, "Typo", Typo.h6);
                    stack.AddComponentParameter(6, "Color", Color.Secondary);
                    stack.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Ingredients".Txt(UserContext))));
                    stack.CloseComponent();

                    // Without this reset, a re-render would keep the previous pass's last section
                    // and drop the first heading whenever the first section matches it.
                    lastSection = string.Empty;
                    // Sorting by Section first makes each section's ingredients contiguous, so a
                    // single comparison with lastSection is enough to emit each heading once. For
                    // sections "Dough", "Dough", "Sauce", headings appear before the first Dough
                    // line and before the Sauce line.
                    foreach (var recipeIngredient in recipe!.RecipeIngredients.OrderBy(x => x.Section).ThenBy(x => x.OrderInRecipe))
                    {
                        // Ingredients with an empty or whitespace section get no heading.
                        if (lastSection != recipeIngredient.Section && !string.IsNullOrWhiteSpace(recipeIngredient.Section))
                        {
                            lastSection = recipeIngredient.Section;
                            stack.OpenComponent<MudText>(8);
                            stack.AddComponentParameter(9, "Typo", Typo.h6);
                            stack.AddComponentParameter(10, "Color", Color.Secondary);
                            stack.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddContent(0, recipeIngredient.Section)));
                            stack.CloseComponent();
                        }

                        stack.OpenComponent<MudText>(12);
                        stack.AddComponentParameter(13, "Typo", Typo.body1);
                        stack.AddAttribute(14, "ChildContent", (RenderFragment)(line => RenderIngredientLine(line, recipeIngredient)));
                        stack.CloseComponent();
                    }
                }

                if (showNutritionalValues)
                {
                    stack.OpenComponent<NutritionnalValuesView>(15);
                    stack.AddComponentParameter(16, "Nv", RecipeExtensions.GetNutritionnalValuesDto(recipe!, UserContext, 1));
                    stack.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// When nutrition is shown, each line starts with a check icon if the linked ingredient has
        /// a NvCalories value. Otherwise it shows a warning icon, which also covers a missing
        /// Ingredient.
        /// </summary>
        private void RenderIngredientLine(RenderTreeBuilder builder, RecipeIngredient recipeIngredient)
        {
            if (showNutritionalValues)
            {
                if (recipeIngredient.Ingredient?.NvCalories.HasValue == true)
                {
                    builder.OpenComponent<MudIcon>(0);
                    builder.AddComponentParameter(1, "Icon", Icons.Material.Filled.Check);
                    builder.AddComponentParameter(2, "Color", Color.Success);
                    builder.AddComponentParameter(3, "Size", Size.Small);
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<MudIcon>(4);
                    builder.AddComponentParameter(5, "Icon", Icons.Material.Filled.Warning);
                    builder.AddComponentParameter(6, "Color", Color.Error);
                    builder.AddComponentParameter(7, "Size", Size.Small);
                    builder.CloseComponent();
                }
            }

            builder.OpenElement(8, "strong");
            // The formatted quantity and the separator are inside the bold element; the ingredient
            // name follows as a link to its kitchen ingredient page.
            builder.AddContent(9, QuantityTypExtensions.GetFormattedQuantity(recipeIngredient.QuantityType, recipeIngredient.Quantity, UserContext));
            builder.AddContent(10, " | ");
            builder.CloseElement();
            builder.AddContent(11, " ");

            builder.OpenComponent<MudLink>(12);
            builder.AddComponentParameter(13, "Href", $"/Kitchen/{KitchenId}/Ingredient/{recipeIngredient.IngredientId}");
            builder.AddComponentParameter(14, "Style", "text-decoration: none");
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(link => link.AddContent(0, recipeIngredient.Ingredient.Name)));
            builder.CloseComponent();

            // Notes are HTML-encoded before newlines become <br/>, so markup in the note text
            // shows as plain text while its line breaks still render. Swapping the order would
            // encode the inserted tags as well.
            if (showIngredientsNotes && !string.IsNullOrWhiteSpace(recipeIngredient.Ingredient?.Notes))
            {
                builder.AddMarkupContent(16, "<br>\n");
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "style", "font-size:small;line-height: 1em;padding-left: 8px;color: var(--mud-palette-secondary);");
                builder.AddContent(19, (MarkupString)WebUtility.HtmlEncode(recipeIngredient.Ingredient!.Notes!).Replace("\n", "<br/>"));
                builder.CloseElement();
            }

            if (showMissingIngredients)
            {
                // Remaining stock is the stock (0 when none is set) minus the quantity from
                // GetIngredientQuantity. A stock of 500 against 200 gives 300 and a success
                // colour; no stock against 2 gives -2 and an error colour.
                var (quantityType, quantity) = FoodExtensions.GetIngredientQuantity(recipeIngredient, UserContext);
                var remaining = recipeIngredient.Ingredient.QuantityInStock.GetValueOrDefault() - quantity;

                builder.OpenComponent<MudFab>(20);
                builder.AddComponentParameter(21, "Class", "mx-2");
                // "#0.###" keeps at most three decimals, so 0.12345 shows as 0.123 and 1.5 as 1.5.
                // It formats with the current culture.
                builder.AddComponentParameter(22, "Label", $"{remaining.ToString("#0.###")} {quantityType}");
                builder.AddComponentParameter(23, "EndIcon", "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M3,10h11v2H3V10z M3,8h11V6H3V8z M3,16h7v-2H3V16z M18.01,12.87l0.71-0.71c0.39-0.39,1.02-0.39,1.41,0l0.71,0.71 c0.39,0.39,0.39,1.02,0,1.41l-0.71,0.71L18.01,12.87z M17.3,13.58l-5.3,5.3V21h2.12l5.3-5.3L17.3,13.58z\"/>");
                builder.AddComponentParameter(24, "Size", Size.Small);
                builder.AddComponentParameter(25, "Color", remaining < 0 ? Color.Error : Color.Success);
                // Clicking the badge opens the stock prompt for this line's ingredient.
                builder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateIngredientKitchenStock(recipeIngredient)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Encoding first keeps user text from becoming markup. Each newline then becomes two
        /// &lt;br/&gt; so steps read as separated paragraphs.
        /// </summary>
        private void RenderPreparation(RenderTreeBuilder builder)
        {
            builder.AddContent(0, (MarkupString)WebUtility.HtmlEncode(recipe!.Preparation).Replace("\n", "<br/><br/>"));
        }

        /// <summary>
        /// Runs on every parameter change, so moving to another recipe reuses the component and
        /// reloads it. If the hub or user is missing or disconnected it returns early, and the page
        /// keeps showing only the title.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (Hubs == null) return;
            if (UserContext == null) return;
            if (Hubs.Kitchens.IsConnected == false)
            {
                return;
            }
          
            // Takes the first match, or null when the hub returns none, which leaves the page on
            // its title.
            recipe = (await Hubs.Kitchens.GetRecipes(UserContext, KitchenId, RecipeId)).FirstOrDefault();
            recipeImage = await Hubs.Kitchens.GetRecipeImage(UserContext, RecipeId);
            Ingredients = (await Hubs.Kitchens.GetIngredients(UserContext, KitchenId)).ToList();
            kitchenMaster = await Hubs.Kitchens.GetKitchenMaster(UserContext, KitchenId);

            // A recipe_view event is sent on every successful load, including reloads caused by
            // parameter changes.
            Analytics.TrackEvent("recipe_view", new
            {
                RecipeId,
                KitchenId,
                UserId = UserContext.User.Id
            });

            subscription = await Hubs.Users.GetSubscription(UserContext);
            // Rebuilt last so the final crumb carries the name of the recipe just loaded.
            RefreshBreadcrumb();
        }
        /// <summary>
        /// Calls the JavaScript function acquireWakeLock once, after the first render. The returned
        /// task is not awaited, so the page does not wait for it and does not observe any failure.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender)
            {
                JSRuntime.InvokeVoidAsync("acquireWakeLock");
            }
        }

        /// <summary>
        /// The crumbs are Home, the kitchen and its recipe list as links, then the recipe name as a
        /// disabled item with no link. The name is copied in, so every handler that replaces recipe
        /// calls this again.
        /// </summary>
        private void RefreshBreadcrumb()
        {
            breadcrumbs = [
                new BreadcrumbItem("Home".Txt(UserContext), "/", false, Icons.Material.Filled.Home),
                new BreadcrumbItem(
                    "Kitchen".Txt(UserContext),
                    $"/Kitchen/{KitchenId}"
                    , false, Icons.Material.Filled.Restaurant),
                    new BreadcrumbItem("Recipes".Txt(UserContext), $"/Kitchen/{KitchenId}/Recipes"
                    , false, Icons.Material.Filled.List),
                new BreadcrumbItem(recipe?.Name ?? string.Empty, null, true, "<path d=\"M5 22C3.68 22 3.15 19.64 3.04 18.7A5.56 5.56 0 0 1 3.36 16A2.5 2.5 0 0 1 5.23 14.38C6.4 14.18 7.23 14.88 8.29 15.12A1.21 1.21 0 0 0 9.85 13.75C9.41 12.03 6.28 12 5 12C5 10.14 7.04 9.9 8.5 10.04A10.8 10.8 0 0 1 11.04 10.6C11.54 10.77 12.12 11.2 12.67 11.16C13.5 11.09 13.67 10.23 13.31 9.6C12.44 8.12 9.97 8 8.5 8C8.5 6 10.23 5.62 11.89 5.92A11.58 11.58 0 0 1 14.38 6.71C14.89 6.93 15.5 7.35 16.06 7.16C17.5 6.72 16 5.18 15.36 4.81A6.6 6.6 0 0 0 13.94 4.23C13.4 4.07 12.74 4.13 13.23 3.5A5.13 5.13 0 0 1 15.96 2.26C17.85 1.82 20.46 1.74 20.92 4.12A5.3 5.3 0 0 1 20.07 7.7A38.96 38.96 0 0 1 13.22 16.33A36.6 36.6 0 0 1 8.62 20.32C7.62 21.04 6.3 22 5 22Z\"/>")
            ];
        }

        /// <summary>
        /// A null result from the dialog means nothing was changed, and nothing is saved. Otherwise
        /// the saved recipe returned by the hub replaces the displayed one.
        /// </summary>
        private async Task UpdateRecipe()
        {
            Recipe? update = await Dialogs.ShowEditRecipeDialog(UserContext, DialogService, recipe!, Ingredients);

            if (update is not null)
            {
                var updateRecipe = await Hubs.Kitchens.SaveRecipe(UserContext, update);
                recipe = updateRecipe;
                RefreshBreadcrumb();

                var message = "RecipeXModified".Txt(UserContext, recipe.Name);
                Snackbar.Add(message, Severity.Success);
            }
        }

        /// <summary>
        /// Works on the entity from the kitchen list, matched by id, not on the recipe line's
        /// nested Ingredient. It returns quietly when there is no match, the input is empty or the
        /// input is not a number.
        /// </summary>
        private async Task UpdateIngredientKitchenStock(RecipeIngredient recipeIngredient)
        {
            var ingredient = Ingredients.FirstOrDefault(x => x.Id == recipeIngredient.IngredientId);
            if (ingredient == null) return;

            // The prompt shows the current stock, with 0 when none is set.
            var message = "EnterNewStockQuantityForXYouCurrentlyHaveX".Txt(UserContext, ingredient.Name, ingredient.QuantityInStock ?? 0);
            var result = await Dialogs.ShowTextInputDialog(DialogService, message);

            if (string.IsNullOrEmpty(result)) return;
            // The current culture is tried first. Input that it rejects, such as "2.5" under a
            // culture with a comma decimal separator, gets a second try with the invariant
            // culture.
            if (!decimal.TryParse(result, out var quantity) && !decimal.TryParse(result, NumberStyles.Number, CultureInfo.InvariantCulture, out quantity)) return;

            // The list entry is changed before saving, then swapped for the server's copy below.
            ingredient.QuantityInStock = quantity;
            var updateIngredient = await Hubs.Kitchens.SaveIngredient(UserContext, ingredient);

            message = "StockOfXUpdated".Txt(UserContext, ingredient.Name);
            Snackbar.Add(message, Severity.Success);

            var indexToUpdate = Ingredients.FindIndex(x => x.Id == updateIngredient.Id);
            Ingredients[indexToUpdate] = updateIngredient;

            // The recipe is reloaded because the remaining-stock badges read QuantityInStock from
            // the recipe's own nested ingredients, not from Ingredients.
            recipe = (await Hubs.Kitchens.GetRecipes(UserContext, KitchenId, RecipeId)).FirstOrDefault();
        }

        /// <summary>
        /// Reloads the image and subscription once the dialog closes, whatever it returned, then
        /// requests a render so the new avatar shows.
        /// </summary>
        private async Task UpdateRecipeImage()
        {
            await Dialogs.ShowUpdateImageDialog(UserContext, recipe!, DialogService);
            recipeImage = await Hubs.Kitchens.GetRecipeImage(UserContext, RecipeId);
            subscription = await Hubs.Users.GetSubscription(UserContext);
            StateHasChanged();
        }

        /// <summary>
        /// An empty or null language from the dialog cancels the action. Otherwise isLoading is set
        /// and a render is forced before the hub call, so the progress bar and disabled controls
        /// show while it runs.
        /// </summary>
        private async Task TranslateRecipe()
        {
            var language = await Dialogs.ShowTranslateRecipeDialog(UserContext, DialogService);
            if (string.IsNullOrEmpty(language)) return;

            isLoading = true;
            StateHasChanged();

            var translatedRecipe = await Hubs.Kitchens.TranslateRecipe(UserContext, recipe!.Id, language, true);
            // When no translation comes back, the loading state is cleared and the displayed
            // recipe stays unchanged.
            if (translatedRecipe == null)
            {
                isLoading = false;
                StateHasChanged();
                return;
            }
            
            // The translated recipe replaces the displayed one, and the breadcrumb is rebuilt to
            // pick up its name.
            recipe = translatedRecipe;
            Analytics.TrackEvent("recipe_translate", new
            {
                RecipeId,
                KitchenId,
                UserId = UserContext.User.Id,
                Language = language
            });

            isLoading = false;
            RefreshBreadcrumb();
            
            var message = "RecipeTranslatedInX".Txt(UserContext, language);
            Snackbar.Add(message, Severity.Success);

            subscription = await Hubs.Users.GetSubscription(UserContext);
            StateHasChanged();
        }
    }
}

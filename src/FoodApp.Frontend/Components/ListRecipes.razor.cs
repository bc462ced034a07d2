/*
 * Shows a kitchen's recipes as a Blazor component, built in code with MudBlazor, with a toolbar
 * above either cards or a data grid. BuildRenderTree splits the page by breakpoint: small screens
 * get a plain card list, larger screens get a card grid or an editable table depending on
 * isViewGrid. Card views read the search query and sort choice through GetFilteredOrderedRecipes,
 * while the table is bound straight to Recipes. Create, update, delete, import and inline edits go
 * through Hubs.Kitchens, and each result is passed to the parent's SavedCallback to update the
 * list. The view mode and sort choice are kept in browser local storage and reloaded whenever
 * parameters are set.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using Blazored.LocalStorage;
using Blazor.Analytics;
using FoodApp.Frontend.Components.General;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazor.Utilities;
using NuGet.Packaging;
using static FoodApp.Frontend.Services.Dialogs;

namespace FoodApp.Frontend.Components;

/// <summary>
/// Has no markup file here: everything is emitted in BuildRenderTree, so each sequence number
/// passed to the builder is what Blazor's diffing uses to match elements between renders.
/// </summary>
public class ListRecipes : ComponentBase
{
    [Inject] private UserContext UserContext { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private Blazor.Analytics.IAnalytics Analytics { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private ILocalStorageService LocalStorage { get; set; } = null!;
    /// <summary>
    /// Supplied by an ancestor as a cascading value; every save, delete and import call in this
    /// component goes through its Kitchens member.
    /// </summary>
    [CascadingParameter] private Hubs Hubs { get; set; } = null!;

    /// <summary>
    /// Expected to be non-null, since the filtering and the data grid both read it directly. This
    /// component doesn't add to or remove from it; the parent does that in SavedCallback.
    /// </summary>
    [Parameter]
    public List<Recipe> Recipes { get; set; } = null!;

    /// <summary>
    /// Passed unchanged to the edit and generate dialogs so they can offer existing ingredients.
    /// </summary>
    [Parameter]
    public List<Ingredient> Ingredients { get; set; } = null!;
    [Parameter]
    public int KitchenId { get; set; }
    [Parameter]
    public bool IsAdmin { get; set; }
    [Parameter]
    public IUserBff.SubscriptionDto? Subscription { get; set; }

    /// <summary>
    /// Called after every successful hub operation with the recipe the hub returned, not the one
    /// the user edited, so the parent gets the server's version.
    /// </summary>
    [Parameter]
    public OnRecipeSaved SavedCallback { get; set; } = null!;

    /// <summary>
    /// The OperationType tells the parent how to merge the recipe into its list; this component
    /// sends Create, Update, Delete and Import.
    /// </summary>
    public delegate Task OnRecipeSaved(Recipe recipe, OperationType operationType);

    /// <summary>
    /// SVG markup passed as StartIcon for the table's edit-mode toggle button.
    /// </summary>
    private const string GridEditIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M19,7H9C7.9,7,7,7.9,7,9v10c0,1.1,0.9,2,2,2h10c1.1,0,2-0.9,2-2V9C21,7.9,20.1,7,19,7z M19,9v2H9V9H19z M13,15v-2h2v2H13z M15,17v2h-2v-2H15z M11,15H9v-2h2V15z M17,13h2v2h-2V13z M9,17h2v2H9V17z M17,19v-2h2v2H17z M6,17H5c-1.1,0-2-0.9-2-2V5 c0-1.1,0.9-2,2-2h10c1.1,0,2,0.9,2,2v1h-2V5H5v10h1V17z\"/></g>";

    /// <summary>
    /// Each entry is a menu item, a localization key for its label, the value saved to local
    /// storage, and a case in GetFilteredOrderedRecipes, so the two places must use the same
    /// strings.
    /// </summary>
    private static readonly string[] SortTypes = { "Alphabetical", "Rating", "Category", "TotalTime", "NumberOfIngredients" };

    /// <summary>
    /// Bound to the data grid's ReadOnly parameter; the toolbar toggle flips it, and its label
    /// reads Modify while read-only and Completed while editing.
    /// </summary>
    private bool ReadOnlyGrid { get; set; } = true;
    /// <summary>
    /// While true, the progress bar is shown and every admin toolbar button is disabled; only
    /// ImportRecipe sets it.
    /// </summary>
    private bool isLoading { get; set; } = false;
    /// <summary>
    /// True shows cards on larger screens, false shows the data grid. OnParametersSetAsync
    /// overwrites this default with the stored value.
    /// </summary>
    private bool isViewGrid { get; set; } = true;

    private string sortType { get; set; } = "Alphabetical";

    /// <summary>
    /// Starts as null, which GetFilteredOrderedRecipes treats like an empty query, so nothing is
    /// filtered out until the user types.
    /// </summary>
    private string searchQuery { get; set; }

    /// <summary>
    /// Recomputed on every read, so each render filters and sorts again. The toolbar's Any check
    /// and each card list do their own pass.
    /// </summary>
    private List<Recipe> _filteredOrderedRecipes => GetFilteredOrderedRecipes();
    
    MudDataGrid<Recipe> _dataGrid;

    /// <summary>
    /// The MudHidden pair shows exactly one recipe area: with Invert the first shows only at
    /// SmAndDown, and the second hides at SmAndDown.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageToolbar>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderToolbar);
        builder.CloseComponent();
        // Sits between the toolbar and the content, so it shows only while an import is running.
        if (isLoading)
        {
            builder.OpenComponent<MudProgressLinear>(86);
            builder.AddComponentParameter(87, "Indeterminate", true);
            builder.CloseComponent();
        }
        // small screens: cards only
        builder.OpenComponent<MudHidden>(88);
        builder.AddComponentParameter(89, "Breakpoint", Breakpoint.SmAndDown);
        builder.AddComponentParameter(90, "Invert", true);
        builder.AddAttribute(91, "ChildContent", (RenderFragment)RenderCardList);
        builder.CloseComponent();
        builder.AddMarkupContent(98, "\n\n");
        // larger screens: grid of cards or data grid
        builder.OpenComponent<MudHidden>(99);
        builder.AddComponentParameter(100, "Breakpoint", Breakpoint.SmAndDown);
        builder.AddAttribute(101, "ChildContent", (RenderFragment)RenderRecipes);
        builder.CloseComponent();
    }

    /// <summary>
    /// Admin-only action buttons come first, then a spacer. After that come the sort menu and
    /// search box in card view only, and finally the view toggle, which every user sees.
    /// </summary>
    private void RenderToolbar(RenderTreeBuilder builder)
    {
        if (IsAdmin)
        {
            builder.OpenComponent<MudFab>(2);
            builder.AddComponentParameter(3, "Disabled", isLoading);
            builder.AddComponentParameter(4, "StartIcon", Icons.Material.Filled.Add);
            builder.AddComponentParameter(5, "Color", Color.Primary);
            builder.AddComponentParameter(6, "Size", Size.Small);
            builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddRecipe));
            builder.CloseComponent();

            builder.OpenComponent<MudFab>(8);
            builder.AddComponentParameter(9, "Disabled", isLoading);
            builder.AddComponentParameter(10, "StartIcon", Icons.Material.Filled.CloudDownload);
            builder.AddComponentParameter(11, "Size", Size.Small);
            builder.AddComponentParameter(12, "Label", LanguagesExtensions.Txt("ByTextOrUrl", UserContext));
            builder.AddComponentParameter(13, "Color", Color.Primary);
            builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ImportRecipe));
            builder.CloseComponent();
            builder.AddMarkupContent(15, "\n        ");

            builder.OpenComponent<MudFab>(16);
            builder.AddComponentParameter(17, "Disabled", isLoading);
            builder.AddComponentParameter(18, "StartIcon", Icons.Material.Filled.GetApp);
            builder.AddComponentParameter(19, "Size", Size.Small);
            builder.AddComponentParameter(20, "Label", LanguagesExtensions.Txt("ByImage", UserContext));
            builder.AddComponentParameter(21, "Color", Color.Primary);
            builder.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ImportRecipeFromImages));
            builder.CloseComponent();
            builder.AddMarkupContent(23, "\n        ");

            builder.OpenComponent<MudFab>(24);
            builder.AddComponentParameter(25, "Disabled", isLoading);
            builder.AddComponentParameter(26, "Label", LanguagesExtensions.Txt("GenerateARecipe", UserContext));
            builder.AddComponentParameter(27, "StartIcon", Icons.Material.Filled.Shuffle);
            builder.AddComponentParameter(28, "Size", Size.Small);
            builder.AddComponentParameter(29, "Color", Color.Primary);
            builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GenerateRecipe));
            builder.CloseComponent();

            // The edit-mode toggle appears only in table view, and only when the filtered list has
            // at least one recipe. That list is still filtered by any search typed earlier in card
            // view.
            if (!isViewGrid && _filteredOrderedRecipes.Any())
            {
                builder.OpenComponent<MudFab>(31);
                builder.AddComponentParameter(32, "Disabled", isLoading);
                builder.AddComponentParameter(33, "StartIcon", GridEditIcon);
                builder.AddComponentParameter(34, "Size", Size.Small);
                builder.AddComponentParameter(35, "Label", ReadOnlyGrid ? LanguagesExtensions.Txt("Modify", UserContext) : LanguagesExtensions.Txt("Completed", UserContext));
                builder.AddComponentParameter(36, "Color", ReadOnlyGrid ? Color.Primary : Color.Success);
                // Flipping the flag is enough: the EventCallback is bound to this component, so it
                // re-renders and passes the new ReadOnly value to the grid.
                builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ReadOnlyGrid = !ReadOnlyGrid; }));
                builder.CloseComponent();
            }
        }

        builder.OpenComponent<MudSpacer>(38);
        builder.CloseComponent();

        // Sorting and searching only change the card views, so their controls are rendered only
        // when cards are shown; the table has its own sorting and filters.
        if (isViewGrid)
        {
            builder.OpenComponent<MudMenu>(39);
            builder.AddComponentParameter(40, "Variant", Variant.Filled);
            builder.AddComponentParameter(41, "Color", Color.Primary);
            builder.AddAttribute(42, "ActivatorContent", (RenderFragment)(activator =>
            {
                activator.OpenComponent<MudFab>(43);
                activator.AddComponentParameter(44, "Color", Color.Primary);
                activator.AddComponentParameter(45, "Size", Size.Small);
                activator.AddComponentParameter(46, "StartIcon", Icons.Material.Filled.Sort);
                // The activator label is the localized name of the current sort, so it follows
                // whatever value was loaded from local storage.
                activator.AddComponentParameter(47, "Label", LanguagesExtensions.Txt(sortType, UserContext));
                activator.CloseComponent();
            }));
            builder.AddAttribute(48, "ChildContent", (RenderFragment)(menu =>
            {
                foreach (var sort in SortTypes)
                {
                    menu.OpenComponent<MudMenuItem>(49);
                    // Each pass of the foreach gets a fresh sort variable in C#, so each menu
                    // item's lambda calls ChangeOrder with its own sort name.
                    menu.AddComponentParameter(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeOrder(sort)));
                    menu.AddAttribute(51, "ChildContent", (RenderFragment)(item => item.AddContent(52, LanguagesExtensions.Txt(sort, UserContext))));
                    menu.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "style", "width: 250px");
            builder.OpenComponent<MudTextField<string>>(75);
            builder.AddComponentParameter(76, "Style", "height: 33px;");
            builder.AddComponentParameter(77, "Margin", Margin.Dense);
            builder.AddComponentParameter(78, "Placeholder", LanguagesExtensions.Txt("Search", UserContext));
            builder.AddComponentParameter(79, "Variant", Variant.Outlined);
            builder.AddComponentParameter(80, "AdornmentIcon", Icons.Material.Filled.Search);
            builder.AddComponentParameter(81, "Value", searchQuery);
            // Only stores the text; the callback is bound to this component, so Blazor re-renders
            // it and the card lists are filtered again on each change.
            builder.AddComponentParameter(82, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { searchQuery = value; }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenComponent<GridViewToggle>(83);
        // GridViewToggle reports through a plain delegate rather than an EventCallback, so
        // ChangeView is started without being awaited and calls StateHasChanged itself.
        builder.AddComponentParameter(84, "OnChange", new GridViewToggle.OnChangeViewGrid(grid => { _ = ChangeView(grid); }));
        builder.AddComponentParameter(85, "isViewGrid", isViewGrid);
        builder.CloseComponent();
    }

    /// <summary>
    /// Passes the same three action delegates as the card grid, so cards on small and large screens
    /// act the same way.
    /// </summary>
    private void RenderCardList(RenderTreeBuilder builder)
    {
        foreach (var recipe in _filteredOrderedRecipes)
        {
            builder.OpenComponent<RecipeCard>(92);
            builder.AddComponentParameter(93, "Recipe", recipe);
            builder.AddComponentParameter(94, "IsAdmin", IsAdmin);
            builder.AddComponentParameter(95, "DeleteRecipe", new RecipeCard.DeleteRecipeDelegate(DeleteRecipe));
            builder.AddComponentParameter(96, "UpdateRecipe", new RecipeCard.UpdateRecipeDelegate(UpdateRecipe));
            builder.AddComponentParameter(97, "ViewRecipe", new RecipeCard.ViewRecipeDelegate(ViewRecipe));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Returns early in card view, so the data grid below is built only in table view.
    /// </summary>
    private void RenderRecipes(RenderTreeBuilder builder)
    {
        if (isViewGrid)
        {
            builder.OpenComponent<MudGrid>(102);
            builder.AddAttribute(103, "ChildContent", (RenderFragment)RenderCardGrid);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudDataGrid<Recipe>>(126);
        // The grid gets the full, unsorted Recipes list, not the filtered one, so the toolbar
        // search and sort menu don't affect the table.
        builder.AddComponentParameter(127, "Items", Recipes);
        builder.AddComponentParameter(128, "ReadOnly", ReadOnlyGrid);
        builder.AddComponentParameter(129, "ref", _dataGrid);
        builder.AddComponentParameter(130, "Breakpoint", Breakpoint.None);
        builder.AddComponentParameter(131, "Dense", true);
        builder.AddComponentParameter(132, "Filterable", true);
        builder.AddComponentParameter(133, "Bordered", false);
        builder.AddComponentParameter(134, "Hover", true);
        builder.AddComponentParameter(135, "Groupable", true);
        builder.AddComponentParameter(136, "RowsPerPage", 100);
        builder.AddComponentParameter(137, "EditMode", DataGridEditMode.Form);
        builder.AddComponentParameter(137, "EditTrigger", DataGridEditTrigger.OnRowClick);
        // Runs when a form edit is committed, saving the whole recipe through ItemChanged.
        builder.AddComponentParameter(138, "CommittedItemChanges", EventCallback.Factory.Create<Recipe>(this, ItemChanged));
        builder.AddAttribute(139, "Columns", (RenderFragment)RenderColumns);
        builder.AddAttribute(244, "PagerContent", (RenderFragment)(pager =>
        {
            pager.OpenComponent<MudDataGridPager<Recipe>>(245);
            pager.AddComponentParameter(246, "PageSizeOptions", new[] { 10, 50, 100, 200, 1000 });
            pager.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Walks the filtered, sorted list and puts a full-width heading before the first recipe of
    /// each category, but only under the Category sort.
    /// </summary>
    private void RenderCardGrid(RenderTreeBuilder builder)
    {
        // A heading is written when a recipe's category differs from the previous one. Because the
        // Category sort orders by category then name, each category appears once. For example,
        // Dessert, Dessert, Main gives a Dessert heading, two cards, a Main heading and one card.
        // A recipe whose category is the empty string gets no heading while it matches this
        // starting value.
        var currentCategory = "";
        foreach (var recipe in _filteredOrderedRecipes)
        {
            // category heading when sorted by category
            if (recipe.Category != currentCategory && sortType == "Category")
            {
                builder.OpenComponent<MudItem>(104);
                builder.AddComponentParameter(105, "sm", 12);
                builder.AddAttribute(106, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(107);
                    item.AddComponentParameter(108, "Typo", Typo.h4);
                    item.AddComponentParameter(109, "Color", Color.Primary);
                    item.AddAttribute(110, "ChildContent", (RenderFragment)(text =>
                    {
                        text.OpenElement(111, "b");
                        text.AddContent(112, recipe.Category);
                        text.CloseElement();
                    }));
                    item.CloseComponent();
                }));
                builder.CloseComponent();
                // Updated only after a heading is written, so the next recipe in the same category
                // doesn't repeat it.
                currentCategory = recipe.Category;
            }

            builder.OpenComponent<MudItem>(113);
            builder.AddComponentParameter(114, "sm", 12);
            builder.AddComponentParameter(115, "md", 6);
            builder.AddComponentParameter(116, "lg", 4);
            builder.AddComponentParameter(117, "xl", 3);
            builder.AddComponentParameter(118, "xxl", 2);
            builder.AddAttribute(119, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<RecipeCard>(120);
                item.AddComponentParameter(121, "Recipe", recipe);
                item.AddComponentParameter(122, "IsAdmin", IsAdmin);
                item.AddComponentParameter(123, "DeleteRecipe", new RecipeCard.DeleteRecipeDelegate(DeleteRecipe));
                item.AddComponentParameter(124, "UpdateRecipe", new RecipeCard.UpdateRecipeDelegate(UpdateRecipe));
                item.AddComponentParameter(125, "ViewRecipe", new RecipeCard.ViewRecipeDelegate(ViewRecipe));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Builds the table columns: name with avatar and link, category, prep and cook times,
    /// portions, ingredient count, rating, and an actions column for admins only.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PropertyColumn<Recipe, string>>(140);
        // The cell template shows the recipe's avatar and a link that opens its detail page
        // through ViewRecipe, rather than showing the plain name.
        builder.AddComponentParameter(141, "Property", (Expression<Func<Recipe, string>>)(x => x.Name));
        builder.AddComponentParameter(142, "Title", LanguagesExtensions.Txt("Name", UserContext));
        builder.AddComponentParameter(143, "Groupable", false);
        builder.AddComponentParameter(144, "CellStyle", "min-width:350px;");
        builder.AddComponentParameter(145, "CellTemplate", (RenderFragment<CellContext<Recipe>>)(context => cell =>
        {
            cell.OpenComponent<MudStack>(146);
            cell.AddComponentParameter(147, "Row", true);
            cell.AddComponentParameter(148, "AlignItems", AlignItems.Center);
            cell.AddAttribute(149, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<AvatarRecipeImage>(150);
                stack.AddComponentParameter(151, "RecipeId", context.Item.Id);
                stack.AddComponentParameter(152, "SizePx", 32);
                stack.CloseComponent();
                stack.AddMarkupContent(153, "\n                            ");
                stack.OpenComponent<MudLink>(154);
                stack.AddComponentParameter(155, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ViewRecipe(context.Item)));
                stack.AddAttribute(156, "ChildContent", (RenderFragment)(link => link.AddContent(157, context.Item.Name)));
                stack.CloseComponent();
            }));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(158, "\n                ");

        builder.OpenComponent<PropertyColumn<Recipe, string>>(159);
        builder.AddComponentParameter(160, "Property", (Expression<Func<Recipe, string>>)(x => x.Category));
        builder.AddComponentParameter(161, "Title", LanguagesExtensions.Txt("Category", UserContext));
        builder.CloseComponent();
        builder.AddMarkupContent(162, "\n                ");

        builder.OpenComponent<PropertyColumn<Recipe, int?>>(163);
        builder.AddComponentParameter(164, "Property", (Expression<Func<Recipe, int?>>)(x => x.PrepTime));
        builder.AddComponentParameter(165, "Title", LanguagesExtensions.Txt("Prep", UserContext));
        builder.AddComponentParameter(166, "CellStyle", "text-align: center;");
        builder.AddComponentParameter(167, "Filterable", false);
        builder.AddComponentParameter(168, "Groupable", false);
        builder.AddComponentParameter(169, "CellTemplate", (RenderFragment<CellContext<Recipe>>)(context => cell =>
        {
            cell.AddContent(170, context.Item.PrepTime);
            cell.AddMarkupContent(171, " min.\n                    ");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(172, "\n                ");

        builder.OpenComponent<PropertyColumn<Recipe, int?>>(173);
        builder.AddComponentParameter(174, "Property", (Expression<Func<Recipe, int?>>)(x => x.CookTime));
        builder.AddComponentParameter(175, "Title", LanguagesExtensions.Txt("CookTime", UserContext));
        builder.AddComponentParameter(176, "CellStyle", "text-align: center;");
        builder.AddComponentParameter(177, "Filterable", false);
        builder.AddComponentParameter(178, "Groupable", false);
        builder.AddComponentParameter(179, "CellTemplate", (RenderFragment<CellContext<Recipe>>)(context => cell =>
        {
            cell.AddContent(180, context.Item.CookTime);
            cell.AddMarkupContent(181, " min.\n                    ");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(182, "\n                ");

        builder.OpenComponent<PropertyColumn<Recipe, decimal?>>(183);
        builder.AddComponentParameter(184, "Property", (Expression<Func<Recipe, decimal?>>)(x => x.NumberOfPortions));
        builder.AddComponentParameter(185, "HideSmall", true);
        builder.AddComponentParameter(186, "Title", LanguagesExtensions.Txt("Portions", UserContext));
        builder.AddComponentParameter(187, "CellStyle", "text-align: center;");
        builder.AddComponentParameter(188, "Filterable", false);
        builder.AddComponentParameter(189, "Groupable", false);
        builder.CloseComponent();
        builder.AddMarkupContent(190, "\n                ");

        builder.OpenComponent<PropertyColumn<Recipe, int>>(191);
        // A computed count rather than a stored field, shown as a column but not filterable or
        // groupable.
        builder.AddComponentParameter(192, "Property", (Expression<Func<Recipe, int>>)(x => x.RecipeIngredients.Count));
        builder.AddComponentParameter(193, "HideSmall", true);
        builder.AddComponentParameter(194, "editable", false);
        builder.AddComponentParameter(195, "Title", LanguagesExtensions.Txt("Ingredients", UserContext));
        builder.AddComponentParameter(196, "CellStyle", "text-align: center;");
        builder.AddComponentParameter(197, "Filterable", false);
        builder.AddComponentParameter(198, "Groupable", false);
        builder.CloseComponent();
        builder.AddMarkupContent(199, "\n                ");

        builder.OpenComponent<PropertyColumn<Recipe, int?>>(200);
        builder.AddComponentParameter(201, "Property", (Expression<Func<Recipe, int?>>)(x => x.Rating));
        // Unrated recipes sort as 0, the same key the Rating sort uses in
        // GetFilteredOrderedRecipes.
        builder.AddComponentParameter(202, "SortBy", new Func<Recipe, object>(recipe => recipe.Rating ?? 0));
        builder.AddComponentParameter(203, "Title", LanguagesExtensions.Txt("Rating", UserContext));
        builder.AddComponentParameter(204, "CellTemplate", (RenderFragment<CellContext<Recipe>>)(context => cell =>
        {
            // A recipe with no rating shows text instead of an empty star row.
            if (!context.Item.Rating.HasValue)
            {
                cell.AddMarkupContent(205, "<span>Non notée</span>");
                return;
            }
            cell.OpenComponent<MudRating>(206);
            // Ratings here use a 7-step scale in both the read-only cell and the edit template.
            cell.AddComponentParameter(207, "MaxValue", 7);
            cell.AddComponentParameter(208, "SelectedValue", context.Item.Rating.Value);
            cell.AddComponentParameter(209, "Color", Color.Warning);
            cell.AddComponentParameter(210, "ReadOnly", true);
            cell.CloseComponent();
        }));
        // In edit mode, an unrated recipe starts at 0 selected stars.
        builder.AddComponentParameter(211, "EditTemplate", (RenderFragment<CellContext<Recipe>>)(context => cell =>
        {
            cell.OpenComponent<MudRating>(212);
            cell.AddComponentParameter(213, "MaxValue", 7);
            cell.AddComponentParameter(214, "SelectedValue", context.Item.Rating ?? 0);
            // Picking a star value changes the recipe in place and saves it at once through
            // ItemChanged, without waiting for the form to be committed.
            cell.AddComponentParameter(215, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value =>
            {
                context.Item.Rating = value;
                _ = ItemChanged(context.Item);
            }));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        // Non-admin users get no actions column, just as they get no admin toolbar buttons.
        if (IsAdmin)
        {
            builder.OpenComponent<TemplateColumn<Recipe>>(216);
            builder.AddComponentParameter(217, "Title", LanguagesExtensions.Txt("Actions", UserContext));
            builder.AddComponentParameter(218, "Sortable", false);
            builder.AddComponentParameter(219, "Filterable", false);
            builder.AddComponentParameter(220, "editable", false);
            builder.AddComponentParameter(221, "CellTemplate", (RenderFragment<CellContext<Recipe>>)(context => cell =>
            {
                cell.OpenComponent<MudStack>(222);
                cell.AddComponentParameter(223, "Row", true);
                cell.AddAttribute(224, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudIconButton>(225);
                    stack.AddComponentParameter(226, "Icon", Icons.Material.Filled.Edit);
                    stack.AddComponentParameter(227, "Color", Color.Primary);
                    stack.AddComponentParameter(228, "Size", Size.Small);
                    stack.AddComponentParameter(229, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateRecipe(context.Item)));
                    stack.CloseComponent();
                    stack.AddMarkupContent(230, "\n                                ");
                    stack.OpenComponent<MudIconButton>(231);
                    stack.AddComponentParameter(232, "Icon", Icons.Material.Filled.Delete);
                    stack.AddComponentParameter(233, "Color", Color.Error);
                    stack.AddComponentParameter(234, "Size", Size.Small);
                    stack.AddComponentParameter(235, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteRecipe(context.Item)));
                    stack.CloseComponent();
                    // The external-link icon is added only when UrlsHelper.IsWebLink accepts the
                    // recipe's link, and it opens in a new tab without passing the opener or
                    // referrer.
                    if (UrlsHelper.IsWebLink(context.Item.ExternalLink))
                    {
                        stack.OpenElement(236, "a");
                        stack.AddAttribute(237, "href", context.Item.ExternalLink);
                        stack.AddAttribute(238, "target", "_blank");
                        stack.AddAttribute(238, "rel", "noopener noreferrer");
                        stack.AddAttribute(239, "class", "ml-2 noprint");
                        stack.OpenComponent<MudIcon>(240);
                        stack.AddComponentParameter(241, "Color", Color.Primary);
                        stack.AddComponentParameter(242, "Icon", Icons.Material.Filled.OpenInNew);
                        stack.AddComponentParameter(243, "Size", Size.Small);
                        stack.CloseComponent();
                        stack.CloseElement();
                    }
                }));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Runs every time the parent passes parameters, so the view mode and sort are reloaded from
    /// local storage each time. ChangeView and ChangeOrder write there before re-rendering, so the
    /// reloaded values match the user's latest choice.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // load isViewGrid from cache
        var newIsViewGrid = await LocalStorage.GetItemAsync<bool?>("recipes_isViewGrid");
        // Missing keys come back as null, so a first visit falls back to card view and
        // Alphabetical.
        isViewGrid = newIsViewGrid ?? true;
        var newSortType = await LocalStorage.GetItemAsync<string>("recipes_sortType");
        sortType = newSortType ?? "Alphabetical";
    }
    
    /// <summary>
    /// Keeps recipes whose name or category contains the query, ignoring case; for example, soup
    /// matches Tomato Soup. It then orders them by sortType, and an unknown sortType falls back to
    /// name order. Name and Category must be non-null once a query is set.
    /// </summary>
    private List<Recipe> GetFilteredOrderedRecipes()
    {
        var _filteredOrderedRecipes = Recipes
            // apply search query
            .Where(x => string.IsNullOrEmpty(searchQuery) || x.Name.Contains(searchQuery, StringComparison.OrdinalIgnoreCase) || x.Category.Contains(searchQuery, StringComparison.OrdinalIgnoreCase))
            .ToList();
        switch (sortType)
        {
            case "Alphabetical":
                _filteredOrderedRecipes = _filteredOrderedRecipes.OrderBy(x => x.Name).ToList();
                break;
            case "Rating":
                // Highest rating first, with unrated recipes counted as 0 and so placed last.
                _filteredOrderedRecipes = _filteredOrderedRecipes.OrderByDescending(x => x.Rating ?? 0).ToList();
                break;
            case "Category":
                // The name tiebreak keeps each category's recipes together in a stable order,
                // which the category headings in RenderCardGrid rely on.
                _filteredOrderedRecipes = _filteredOrderedRecipes.OrderBy(x => x.Category).ThenBy(x => x.Name).ToList();
                break;
            case "TotalTime":
                // Missing times count as 0. For example, prep none and cook 30 gives 30, while
                // prep 10 and cook 15 gives 25, so the second recipe comes first.
                _filteredOrderedRecipes = _filteredOrderedRecipes.OrderBy(x => (x.PrepTime ?? 0) + (x.CookTime ?? 0)).ToList();
                break;
            case "NumberOfIngredients":
                _filteredOrderedRecipes = _filteredOrderedRecipes.OrderBy(x => x.RecipeIngredients.Count).ToList();
                break;
            default:
                _filteredOrderedRecipes = _filteredOrderedRecipes.OrderBy(x => x.Name).ToList();
                break;
        } 
        return _filteredOrderedRecipes;
    }
    /// <summary>
    /// Returns a finished task so it fits the card's async delegate. It uses the recipe's own
    /// KitchenId in the route, not the KitchenId parameter.
    /// </summary>
    private Task ViewRecipe(Recipe contextItem)
    {
        NavigationManager.NavigateTo($"/Kitchen/{contextItem.KitchenId}/Recipe/{contextItem.Id}");
        return Task.CompletedTask;
    }
    /// <summary>
    /// Opens the edit dialog on the chosen recipe; a null result means nothing is saved and the
    /// parent is not called back.
    /// </summary>
    private async Task UpdateRecipe(Recipe contextItem)
    {
        var updatedRecipe = await Services.Dialogs.ShowEditRecipeDialog(UserContext, DialogService, contextItem, Ingredients);
        if (updatedRecipe != null)
        {
            // call bff and update
            var item = await Hubs.Kitchens.SaveRecipe(UserContext, updatedRecipe);
            await SavedCallback(item, OperationType.Update);
        }
    }
    /// <summary>
    /// Asks for confirmation in a message box; only an explicit yes (true) goes on, while no or
    /// closing the box (null) stops here.
    /// </summary>
    private async Task DeleteRecipe(Recipe contextItem)
    {
        // open confirmation dialog
        bool? result = await DialogService.ShowMessageBox("Supprimer la recette ?", "Suppression", "Oui", null, "Non");
        if (result != true)
            return;
        // The recipe returned by the hub's delete, not the local copy, is what the parent receives
        // with the Delete operation.
        var item = await Hubs.Kitchens.DeleteRecipe(UserContext, contextItem.Id);
        await SavedCallback(item, OperationType.Delete);
    }
    /// <summary>
    /// Reuses the edit dialog with a blank recipe whose KitchenId is preset to this kitchen, then
    /// saves it and reports it as a Create.
    /// </summary>
    private async Task AddRecipe()
    {
        var createdRecipe = await Services.Dialogs.ShowEditRecipeDialog(UserContext, DialogService,new Recipe{ KitchenId = KitchenId } , Ingredients);
        if (createdRecipe != null)
        {
            // call bff and update
            var item = await Hubs.Kitchens.SaveRecipe(UserContext, createdRecipe);
            await SavedCallback(item, OperationType.Create);
        }
    }

    /// <summary>
    /// Shared by the grid's commit event and the rating edit template: it saves, tells the parent,
    /// then shows a localized confirmation with the recipe name.
    /// </summary>
    private async Task ItemChanged(Recipe recipe)
    {
        var item = await Hubs.Kitchens.SaveRecipe(UserContext, recipe);
        await SavedCallback(item, OperationType.Update);
        var txt = LanguagesExtensions.Txt("RecipeXUpdated", UserContext, recipe.Name);
        Snackbar.Add(txt, Severity.Success);
    }

    /// <summary>
    /// Gets a URL or pasted text from a dialog, has the hub import it, then adds the result through
    /// SavedCallback and opens its detail page.
    /// </summary>
    private async Task ImportRecipe()
    {
        var recipeUrlOrText = await ShowImportRecipeByUrlOrTextDialog(UserContext, DialogService, KitchenId);
        // An empty or cancelled dialog result stops before any loading state or hub call.
        if (string.IsNullOrEmpty(recipeUrlOrText))
            return;
        // StateHasChanged is called before the await so the progress bar and disabled buttons show
        // while the import runs.
        isLoading = true;
        StateHasChanged();
        var newRecipe = await Hubs.Kitchens.ImportRecipe(UserContext, new IKitchenBff.ImportRecipeInput(KitchenId, recipeUrlOrText));
        // A null import result clears the loading state and stops without analytics, callback or
        // navigation.
        if (newRecipe == null)
        {
            isLoading = false;
            StateHasChanged();
            return;
        }
        // Logs an analytics event with the kitchen and user ids only after a successful import.
        Analytics.TrackEvent("recipe_import_text", new { kitchenId = KitchenId, userId = UserContext.User.Id });
        // add to list
        await SavedCallback(newRecipe, OperationType.Import);
        // Loading is cleared only after the parent has handled the new recipe, so the buttons stay
        // disabled until the list is updated.
        isLoading = false;
        StateHasChanged();
        var txt = LanguagesExtensions.Txt("RecipeXImported", UserContext, newRecipe.Name);
        Snackbar.Add(txt, Severity.Success);
        // go to recipe details
        NavigationManager.NavigateTo($"/Kitchen/{KitchenId}/Recipe/{newRecipe.Id}");
    }
    /// <summary>
    /// Only opens the image import dialog; this method doesn't update the list or call
    /// SavedCallback.
    /// </summary>
    private async Task ImportRecipeFromImages()
    {
        await ShowImportRecipeFromImagesDialog(UserContext, DialogService, KitchenId);
    }
    /// <summary>
    /// Saves the choice before re-rendering so the next OnParametersSetAsync reads back the same
    /// view.
    /// </summary>
    private async Task ChangeView(bool grid)
    {
        isViewGrid = grid;
        await LocalStorage.SetItemAsync("recipes_isViewGrid", isViewGrid);
        StateHasChanged();
    }
    /// <summary>
    /// Called from the sort menu items; the stored value is what the sort button label and
    /// GetFilteredOrderedRecipes use after OnParametersSetAsync reloads it.
    /// </summary>
    private async Task ChangeOrder(string order)
    {
        sortType = order;
        await LocalStorage.SetItemAsync("recipes_sortType", sortType);
        StateHasChanged();
    }
    
    /// <summary>
    /// Passes the kitchen's ingredients and id to the generate dialog; like the image import, this
    /// method itself doesn't change the list.
    /// </summary>
    private async Task GenerateRecipe()
    {
        await ShowGenerateRecipeDialog(UserContext, DialogService, Ingredients, KitchenId);
    }
}

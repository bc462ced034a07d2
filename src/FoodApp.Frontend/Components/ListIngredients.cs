using FoodApp.Frontend.Components.General;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace FoodApp.Frontend.Components;

public class ListIngredients: ComponentBase
    {
    [Inject]
    private UserContext UserContext { get; set; }
    [Inject]
    private IDialogService DialogService { get; set; }
    [Inject]
    private ISnackbar Snackbar { get; set; }
    [CascadingParameter]
    private Hubs Hubs { get; set; }
    [Parameter]
    public List<Ingredient> Ingredients { get; set; }
    [Parameter]
    public int KitchenId { get; set; }
    [Parameter]
    public bool IsAdmin { get; set; }
    [Parameter]
    public OnIngredientSaved SavedCallback { get; set; }
    
    private bool ReadOnlyGrid { get; set; } = true;
    
    private string search { get; set; } = "";
    
    private List<Ingredient> FilteredIngredients
    {
        get
        {
            return search == ""
                ? Ingredients
                : Ingredients.Where(x => x.Name.Contains(search, StringComparison.OrdinalIgnoreCase) || x.Category?.Contains(search, StringComparison.OrdinalIgnoreCase) == true).ToList();
        }
    }
    
    private async Task UpdateIngredient(Ingredient contextItem)
    {
        Ingredient newIngredient = await Services.Dialogs.ShowEditIngredientDialog(UserContext, DialogService, contextItem);
        if (newIngredient != null)
        {
            Ingredient saved = await Hubs.Kitchens.SaveIngredient(UserContext, newIngredient);

            await SavedCallback(saved, OperationType.Update);
        }
    }
    
    private async Task DeleteIngredient(Ingredient contextItem)
    {
        bool? result = await DialogService.ShowMessageBox(
            LanguagesExtensions.Txt("DeleteIngredient", UserContext), LanguagesExtensions.Txt("DeleteIngredientConfirmation", UserContext), LanguagesExtensions.Txt("Yes", UserContext), null, LanguagesExtensions.Txt("No", UserContext));
        if (result != true) return;
            
        Ingredient deletedIngredient = await Hubs.Kitchens.DeleteIngredient(UserContext, contextItem.Id);

        await SavedCallback(deletedIngredient, OperationType.Delete);
        string message = LanguagesExtensions.Txt("IngredientXDeleted", UserContext, deletedIngredient.Name);
        Snackbar.Add(message, Severity.Success);
    }
    
    private async Task AddIngredient()
    {
        Ingredient? newIngredient = await Services.Dialogs.ShowEditIngredientDialog(UserContext, DialogService, new ()
        {
            KitchenId = KitchenId
        });
        if (newIngredient != null)
        {
            Ingredient saved = await Hubs.Kitchens.SaveIngredient(UserContext, newIngredient);

            await SavedCallback(saved, OperationType.Create);
            string message = LanguagesExtensions.Txt("IngredientXAdded", UserContext, saved.Name);
            Snackbar.Add(message, Severity.Success);
        }
    }
    
    private async Task ItemChanged(Ingredient ingredient)
    {
        Ingredient updatedIngredient = await Hubs.Kitchens.SaveIngredient(UserContext, ingredient);

        await SavedCallback(updatedIngredient, OperationType.Update);
        string message = LanguagesExtensions.Txt("IngredientXUpdated", UserContext, updatedIngredient.Name);
        Snackbar.Add(message, Severity.Success);
    }
    
    
    private Task SearchChanged(string value)
    {
        search = value;
        return Task.CompletedTask;
    }
    
    private async Task FixIngredients()
    {
        await Services.Dialogs.ShowFixIngredientsDialog(UserContext, DialogService, KitchenId, Ingredients);
        
        await SavedCallback(null, OperationType.Import);
    }

    private async Task SearchIngredientsAtIga()
    {
        Ingredient ingredient = await Services.Dialogs.ShowSearchIgaDialog(UserContext, DialogService, KitchenId, null);

        if (ingredient != null)
        {
            ingredient.KitchenId = KitchenId;
            Ingredient updatedIngredient = await Hubs.Kitchens.SaveIngredient(UserContext, ingredient);
            await SavedCallback(updatedIngredient, OperationType.Create);
            string message = LanguagesExtensions.Txt("IngredientXAdded", UserContext, updatedIngredient.Name);
            Snackbar.Add(message, Severity.Success);
        }
    }
    
    private async Task UpdateIngredientFromIga(Ingredient ingredient)
    {
        Ingredient newIngredient = await Services.Dialogs.ShowSearchIgaDialog(UserContext, DialogService, KitchenId, ingredient.Name);

        if (newIngredient != null)
        {
            ingredient.CostPerQuantityType = newIngredient.CostPerQuantityType;
            ingredient.Name = newIngredient.Name;
            ingredient.Brand = newIngredient.Brand;
            ingredient.SiteProductId = newIngredient.SiteProductId;
            ingredient.SourceSite = newIngredient.SourceSite;
            ingredient.Link = newIngredient.Link;
            ingredient.ImageUrl = newIngredient.ImageUrl;
            ingredient.ShelfLife = newIngredient.ShelfLife;
            
            Ingredient updatedIngredient = await Hubs.Kitchens.SaveIngredient(UserContext, ingredient);
            await SavedCallback(updatedIngredient, OperationType.Update);
            string message = LanguagesExtensions.Txt("IngredientXUpdated", UserContext, updatedIngredient.Name);
            Snackbar.Add(message, Severity.Success);
        }
    }
    
    #region Component
    
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<FoodApp.Frontend.Components.General.PageToolbar>(0);
        __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            if (IsAdmin) {
                __builder2.OpenComponent<MudBlazor.MudFab>(2);
                __builder2.AddComponentParameter(3, "StartIcon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M1" +
                        "9 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>"));
                __builder2.AddComponentParameter(4, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(global::MudBlazor.Color.Primary));
                __builder2.AddComponentParameter(5, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(global::MudBlazor.Size.Small));
                __builder2.AddComponentParameter(6, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(AddIngredient))));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(7, "\n        ");
                __builder2.OpenComponent<MudBlazor.MudFab>(8);
                __builder2.AddComponentParameter(9, "StartIcon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6" +
                        ".99 11L3 15l3.99 4v-3H14v-2H6.99v-3zM21 9l-3.99-4v3H10v2h7.01v3L21 9z\"/>"));
                __builder2.AddComponentParameter(10, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LanguagesExtensions.Txt("Replace", UserContext)));
                __builder2.AddComponentParameter(11, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(global::MudBlazor.Color.Primary));
                __builder2.AddComponentParameter(12, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(global::MudBlazor.Size.Small));
                __builder2.AddComponentParameter(13, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(FixIngredients))));
                __builder2.CloseComponent();
                if (System.Linq.Enumerable.Any<FoodApp.Shared.Entities.Ingredient>((System.Collections.Generic.IEnumerable<FoodApp.Shared.Entities.Ingredient>)Ingredients)) {
                    __builder2.OpenComponent<MudBlazor.MudFab>(14);
                    __builder2.AddComponentParameter(15, "StartIcon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M19," +
                            "7H9C7.9,7,7,7.9,7,9v10c0,1.1,0.9,2,2,2h10c1.1,0,2-0.9,2-2V9C21,7.9,20.1,7,19,7z M19,9v2H9V9H19z M13,15v-2h2v2H1" +
                            "3z M15,17v2h-2v-2H15z M11,15H9v-2h2V15z M17,13h2v2h-2V13z M9,17h2v2H9V17z M17,19v-2h2v2H17z M6,17H5c-1.1,0-2-0" +
                            ".9-2-2V5 c0-1.1,0.9-2,2-2h10c1.1,0,2,0.9,2,2v1h-2V5H5v10h1V17z\"/></g>"));
                    __builder2.AddComponentParameter(16, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(global::MudBlazor.Size.Small));
                    __builder2.AddComponentParameter(17, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ReadOnlyGrid ? LanguagesExtensions.Txt("Modify", UserContext) : LanguagesExtensions.Txt("Completed", UserContext)));
                    __builder2.AddComponentParameter(18, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(ReadOnlyGrid ? global::MudBlazor.Color.Primary : global::MudBlazor.Color.Success));
                    __builder2.AddComponentParameter(19, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Action(() => {
                        ReadOnlyGrid = !ReadOnlyGrid;
                        return;
                    } ))));
                    __builder2.CloseComponent();
                }
            }
            __builder2.OpenComponent<MudBlazor.MudSpacer>(20);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(21, "\n    ");
            __builder2.OpenComponent<MudBlazor.MudButton>(22);
            __builder2.AddComponentParameter(23, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(global::MudBlazor.Variant.Filled));
            __builder2.AddComponentParameter(24, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(global::MudBlazor.Color.Primary));
            __builder2.AddComponentParameter(25, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(global::MudBlazor.Size.Small));
            __builder2.AddComponentParameter(26, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(SearchIngredientsAtIga))));
            __builder2.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(28, LanguagesExtensions.Txt("Search", UserContext));
                __builder3.AddContent(29, " ");
                __builder3.OpenComponent<MudBlazor.MudImage>(30);
                __builder3.AddComponentParameter(31, "Class", (object)"mx-1");
                __builder3.AddComponentParameter(32, "Height", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<int>>(new global::System.Nullable<int>(22)));
                __builder3.AddComponentParameter(33, "Src", (object)"/IGA_logo.svg");
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(34, "\n    ");
            __builder2.OpenElement(35, "div");
            __builder2.AddAttribute(36, "style", "width: 250px");
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreateMudTextField_0<string>(__builder2, 37, 38, "height: 33px;", 39, global::MudBlazor.Margin.Dense, 40, 100, 41, global::MudBlazor.Variant.Outlined, 42, search, 43, LanguagesExtensions.Txt("Search", UserContext), 44, "mx-2", 45, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, new System.Func<string, System.Threading.Tasks.Task>(SearchChanged)));
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(46, "\n");
        __builder.OpenComponent<MudBlazor.MudDataGrid<FoodApp.Shared.Entities.Ingredient>>(47);
        __builder.AddComponentParameter(48, "items", (object)FilteredIngredients);
        __builder.AddComponentParameter(49, "ReadOnly", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ReadOnlyGrid));
        __builder.AddComponentParameter(50, "Dense", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(51, "Filterable", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(52, "Bordered", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddComponentParameter(53, "Hover", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(54, "Groupable", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(55, "RowsPerPage", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(200));
        __builder.AddComponentParameter(56, "EditMode", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.DataGridEditMode>>(new global::System.Nullable<global::MudBlazor.DataGridEditMode>(global::MudBlazor.DataGridEditMode.Form)));
        __builder.AddComponentParameter(56, "EditTrigger", (object)global::MudBlazor.DataGridEditTrigger.OnRowClick);
        __builder.AddComponentParameter(57, "CommittedItemChanges", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<FoodApp.Shared.Entities.Ingredient>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FoodApp.Shared.Entities.Ingredient>(this, new System.Func<FoodApp.Shared.Entities.Ingredient, System.Threading.Tasks.Task>(ItemChanged))));
        __builder.AddAttribute(58, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_1<FoodApp.Shared.Entities.Ingredient, string>(__builder2, 59, null, 60, (global::System.Linq.Expressions.Expression<global::System.Func<FoodApp.Shared.Entities.Ingredient, string>>)(x => x.Name), 61, LanguagesExtensions.Txt("Name", UserContext), 62, (Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.CellContext<FoodApp.Shared.Entities.Ingredient>>)((context) => {
                return (__builder3) => {
                    __builder3.OpenComponent<MudBlazor.MudLink>(63);
                    __builder3.AddComponentParameter(64, "Href", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)$"/Kitchen/{KitchenId}/Ingredient/{context.Item.Id}"));
                    __builder3.AddAttribute(65, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(66, context.Item.Name);
                    }));
                    __builder3.CloseComponent();
                };
            }));
            __builder2.AddMarkupContent(67, "\n        ");
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_2<FoodApp.Shared.Entities.Ingredient, string>(__builder2, 68, null, 69, (global::System.Linq.Expressions.Expression<global::System.Func<FoodApp.Shared.Entities.Ingredient, string>>)(x => x.Category), 70, LanguagesExtensions.Txt("Category", UserContext));
            __builder2.AddMarkupContent(71, "\n        ");
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_3<FoodApp.Shared.Entities.Ingredient, global::System.Nullable<decimal>>(__builder2, 72, null, 73, (global::System.Linq.Expressions.Expression<global::System.Func<FoodApp.Shared.Entities.Ingredient, global::System.Nullable<decimal>>>)(x => x.QuantityInStock), 74, false, 75, LanguagesExtensions.Txt("QuantityInStock", UserContext), 76, new global::System.Nullable<bool>(false));
            __builder2.AddMarkupContent(77, "\n        ");
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_4<FoodApp.Shared.Entities.Ingredient, global::System.Nullable<FoodApp.Shared.Enums.QuantityType>>(__builder2, 78, null, 79, (global::System.Linq.Expressions.Expression<global::System.Func<FoodApp.Shared.Entities.Ingredient, global::System.Nullable<FoodApp.Shared.Enums.QuantityType>>>)(x => x.QuantityType), 80, LanguagesExtensions.Txt("QuantityType", UserContext), 81, new global::System.Nullable<bool>(false), 82, (Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.CellContext<FoodApp.Shared.Entities.Ingredient>>)((context) => {
                return (__builder3) => {
                    __builder3.OpenComponent<FoodApp.Frontend.Components.General.QuantityTypeSelect>(83);
                    __builder3.AddComponentParameter(84, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<FoodApp.Shared.Enums.QuantityType>>(context.Item.QuantityType));
                    __builder3.AddComponentParameter(85, "OnChanged", (object)new global::FoodApp.Frontend.Components.General.QuantityTypeSelect.QuantityTypeChanged((global::System.Nullable<FoodApp.Shared.Enums.QuantityType> e) => {
                        context.Item.QuantityType = e;
                        ItemChanged(context.Item);
                        return;
                    }));
                    __builder3.CloseComponent();
                };
            }));
            __builder2.AddMarkupContent(86, "\n        ");
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_5<FoodApp.Shared.Entities.Ingredient, global::System.Nullable<decimal>>(__builder2, 87, null, 88, (global::System.Linq.Expressions.Expression<global::System.Func<FoodApp.Shared.Entities.Ingredient, global::System.Nullable<decimal>>>)(x => x.CostPerQuantityType), 89, false, 90, LanguagesExtensions.Txt("Cost", UserContext), 91, new global::System.Nullable<bool>(false));
            __builder2.AddMarkupContent(92, "\n        ");
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_6<FoodApp.Shared.Entities.Ingredient, global::System.Nullable<decimal>>(__builder2, 93, null, 94, (global::System.Linq.Expressions.Expression<global::System.Func<FoodApp.Shared.Entities.Ingredient, global::System.Nullable<decimal>>>)(x => x.GramsPerCup), 95, false, 96, LanguagesExtensions.Txt("GramsPerCup", UserContext), 97, new global::System.Nullable<bool>(false));
            __builder2.AddMarkupContent(98, "\n        ");
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_7<FoodApp.Shared.Entities.Ingredient, global::System.Nullable<decimal>>(__builder2, 99, null, 100, (global::System.Linq.Expressions.Expression<global::System.Func<FoodApp.Shared.Entities.Ingredient, global::System.Nullable<decimal>>>)(x => x.UnitsPerCup), 101, false, 102, LanguagesExtensions.Txt("UnitsPerCup", UserContext), 103, new global::System.Nullable<bool>(false));
            if (IsAdmin) {
                __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreateTemplateColumn_8<FoodApp.Shared.Entities.Ingredient>(__builder2, 104, null, 105, LanguagesExtensions.Txt("Actions", UserContext), 106, new global::System.Nullable<bool>(false), 107, new global::System.Nullable<bool>(false), 108, "false", 109, (Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.CellContext<FoodApp.Shared.Entities.Ingredient>>)((context) => {
                    return (__builder3) => {
                        __builder3.OpenComponent<MudBlazor.MudStack>(110);
                        __builder3.AddComponentParameter(111, "Row", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder3.AddAttribute(112, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<MudBlazor.MudIconButton>(113);
                            __builder4.AddComponentParameter(114, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L1" +
                                    "7.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83" +
                                    " 3.75 3.75 1.83-1.83z\"/>"));
                            __builder4.AddComponentParameter(115, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(global::MudBlazor.Color.Primary));
                            __builder4.AddComponentParameter(116, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(global::MudBlazor.Size.Small));
                            __builder4.AddComponentParameter(117, "onclick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => UpdateIngredient(context.Item))));
                            __builder4.CloseComponent();
                            if (context.Item.CanDelete) {
                                __builder4.OpenComponent<MudBlazor.MudIconButton>(118);
                                __builder4.AddComponentParameter(119, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2" +
                                        " 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>"));
                                __builder4.AddComponentParameter(120, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(global::MudBlazor.Color.Error));
                                __builder4.AddComponentParameter(121, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(global::MudBlazor.Size.Small));
                                __builder4.AddComponentParameter(122, "onclick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => DeleteIngredient(context.Item))));
                                __builder4.CloseComponent();
                            }
                            __builder4.OpenComponent<MudBlazor.MudButton>(123);
                            __builder4.AddComponentParameter(124, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(global::MudBlazor.Variant.Text));
                            __builder4.AddComponentParameter(125, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(global::MudBlazor.Color.Primary));
                            __builder4.AddComponentParameter(126, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(global::MudBlazor.Size.Small));
                            __builder4.AddComponentParameter(127, "onclick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => UpdateIngredientFromIga(context.Item))));
                            __builder4.AddAttribute(128, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<MudBlazor.MudImage>(129);
                                __builder5.AddComponentParameter(130, "Class", (object)"mx-1");
                                __builder5.AddComponentParameter(131, "Height", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<int>>(new global::System.Nullable<int>(22)));
                                __builder5.AddComponentParameter(132, "Src", (object)"/IGA_logo.svg");
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    };
                }));
            }
        }));
        __builder.AddAttribute(133, "PagerContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<MudBlazor.MudDataGridPager<FoodApp.Shared.Entities.Ingredient>>(134);
            __builder2.AddComponentParameter(135, "PageSizeOptions", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int[]>(new int[] { 10, 50, 100, 200, 1000 }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
    
    #endregion
    
    public delegate Task OnIngredientSaved(Ingredient ingredient, OperationType operationType);
    
}

/*
 * Renders a MudBlazor dialog, built by hand with a RenderTreeBuilder, that edits the name of a
 * Kitchen. The text field writes each change straight into the kitchen parameter. The primary
 * button closes the dialog with that same object as the Ok result, while the outlined button
 * cancels.
 */
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Interfaces;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using MudBlazor;

namespace FoodApp.Frontend.Components.Dialogs
{
    public class EditKitchenDialog : ComponentBase
    {
        [CascadingParameter] MudDialogInstance MudDialog { get; set; }

        [Inject] private UserContext UserContext { get; set; }

        /// <summary>
        /// Sequence numbers start again at 0 because they are scoped to this component's render
        /// tree; they must stay fixed per source position so diffing can match them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudGrid>(2);
                content.AddAttribute(3, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(4);
                    grid.AddAttribute(5, "xs", 12);
                    grid.AddAttribute(6, "md", 12);
                    grid.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(8);
                        item.AddAttribute(9, "Label", "Name".Txt(UserContext));
                        item.AddAttribute(10, "Value", kitchen.Name);
                        // Edits land in kitchen immediately, and with this component as the
                        // callback receiver the dialog re-renders after each one.
                        item.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => kitchen.Name = value));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.AddAttribute(12, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(13);
                actions.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                actions.AddAttribute(15, "Variant", Variant.Filled);
                actions.AddAttribute(16, "Color", Color.Primary);
                actions.AddAttribute(17, "ChildContent", (RenderFragment)(text =>
                    text.AddContent(18, kitchen.Id == 0 ? "Add".Txt(UserContext) : "Modify".Txt(UserContext))));
                actions.CloseComponent();

                actions.OpenComponent<MudButton>(20);
                actions.AddAttribute(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                actions.AddAttribute(22, "Variant", Variant.Outlined);
                actions.AddAttribute(23, "ChildContent", (RenderFragment)(text =>
                    text.AddContent(24, "Cancel".Txt(UserContext))));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// There is no check on the name here, so an empty or null name is returned in the Ok
        /// result as it is.
        /// </summary>
        private void Close() => MudDialog.Close(DialogResult.Ok(kitchen));
        private void Cancel() => MudDialog.Cancel();

        /// <summary>
        /// Defaults to a new Kitchen, so the dialog has an object to bind to when the caller passes
        /// none; BuildRenderTree reads it even though it is declared last.
        /// </summary>
        [Parameter] public Kitchen kitchen { get; set; } = new Kitchen();
    }
}

/*
 * Shows a dialog that takes the current password, a new password and its confirmation, checks them
 * locally, and sends them through the cascaded Hubs object to Hubs.Users.ChangePassword. The
 * render tree captures references to three text fields, and Submit reads their Value directly
 * instead of binding them. Two pieces of state decide what is drawn: ErrorMessage adds an error
 * alert under the fields, and IsChangedSuccessfully replaces the form and its two buttons with a
 * success alert and a single Close button. The dialog ends only through the cascaded
 * MudDialogInstance.
 */
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace FoodApp.Frontend.Components.Dialogs;

public class ChangePasswordDialog : ComponentBase
{
    /// <summary>
    /// Supplied by the MudBlazor dialog host; Close and Cancel use it to end the dialog and hand a
    /// result back to the code that opened it.
    /// </summary>
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
    [CascadingParameter] private Hubs Hubs { get; set; }
    [Inject] UserContext UserContext { get; set; }

    /// <summary>
    /// Assigned by the reference captures in BuildRenderTree, so they are set only after the form
    /// has rendered once; Submit depends on that, which holds because its button is rendered
    /// together with the fields.
    /// </summary>
    public MudTextField<string> TxtCurrentPassword { get; set; }
    public MudTextField<string> TxtNewPassword { get; set; }
    public MudTextField<string> TxtConfirmNewPassword { get; set; }
    public MudButton CloseButtonSubmit { get; set; }

    /// <summary>
    /// Holds the last validation or server message, and null means no error alert is drawn. Each
    /// failed attempt overwrites it and success does not clear it, but after success the form
    /// branch that shows it is no longer rendered.
    /// </summary>
    private string? ErrorMessage { get; set; }
    private bool IsChangedSuccessfully { get; set; }
    
    /// <summary>
    /// Runs three local checks in order and stops at the first failure, so only one message shows
    /// at a time; the server is called only when all three pass. Example: current "oldpass1" with
    /// new and confirm both "abc" passes the match and difference checks, then fails the length
    /// check because 3 &lt; 8. The button's EventCallback targets this component, so the dialog
    /// re-renders after Submit finishes and shows the new state.
    /// </summary>
    private async Task Submit()
    {
        if (TxtNewPassword.Value != TxtConfirmNewPassword.Value)
        {
            ErrorMessage = "PasswordsDoNotMatch".Txt(UserContext);
            return;
        }

        // This runs after the match check, so an untouched form with all three values null stops
        // here: null equals null, and the message says the new password must differ rather than
        // that it is too short.
        if (TxtCurrentPassword.Value == TxtNewPassword.Value)
        {
            ErrorMessage = "NewPasswordMustBeDifferentFromCurrent".Txt(UserContext);
            return;
        }

        // A null value counts as length 0, so it fails this check instead of throwing.
        if ((TxtNewPassword.Value?.Length ?? 0) < 8)
        {
            ErrorMessage = "PasswordMustBeAtLeast8CharactersLong".Txt(UserContext);
            return;
        }
        
        // The request carries only the current and new passwords; the confirmation stays on the
        // client.
        var response = await Hubs.Users.ChangePassword(UserContext, new IUserBff.ChangePasswordRequest(TxtCurrentPassword.Value, TxtNewPassword.Value));
        
        // The server's error text is shown as it arrives, without passing through Txt like the
        // local messages.
        if (response.Error != null) {
            ErrorMessage = response.Error;
            return;
        }
        
        // Setting this after the awaited call makes the next render show the success alert and the
        // Close button in place of the form.
        IsChangedSuccessfully = true;
    }
    
    /// <summary>
    /// Ends the dialog with an OK result carrying false as its data, which the opener can tell
    /// apart from a cancel.
    /// </summary>
    private void Close()
    {
        MudDialog.Close(DialogResult.Ok(false));
    }

    /// <summary>
    /// Ends the dialog as canceled; this is reachable only while the form is shown.
    /// </summary>
    private void Cancel()
    {
        MudDialog.Cancel();
    }

    /// <summary>
    /// Builds the markup by hand with RenderTreeBuilder; each sequence number is tied to its place
    /// in the code so Blazor's diffing can match elements between renders, and numbers should stay
    /// unique and increasing when items are added.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudDialog>(0);
        __builder.AddAttribute(1, "DialogContent", (RenderFragment)((__builder2) =>
        {
            // Chooses between the success alert and the form. The two branches use separate
            // sequence ranges (2–6 and 7–39), so switching between them is diffed as a
            // replacement.
            if (IsChangedSuccessfully)
            {
                __builder2.OpenComponent<MudAlert>(2);
                __builder2.AddComponentParameter(3, "Class", "m-4");
                __builder2.AddComponentParameter(4, "Severity", Severity.Success);
                __builder2.AddAttribute(5, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(6, "PasswordChangedSuccessfully".Txt(UserContext));
                }
                ));
                __builder2.CloseComponent();
            }
            else
            {
                __builder2.OpenComponent<MudAlert>(7);
                __builder2.AddComponentParameter(8, "Class", "m-4");
                __builder2.AddComponentParameter(9, "Severity", Severity.Info);
                __builder2.AddAttribute(10, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(11, "EnterCurrentAndNewPassword".Txt(UserContext));
                }
                ));
                __builder2.CloseComponent();

                __builder2.OpenComponent<MudTextField<string>>(12);
                __builder2.AddComponentParameter(13, "Class", "my-2");
                __builder2.AddComponentParameter(14, "FullWidth", true);
                __builder2.AddComponentParameter(15, "InputType", InputType.Password);
                __builder2.AddComponentParameter(16, "Variant", Variant.Outlined);
                __builder2.AddComponentParameter(17, "Label", "CurrentPassword".Txt(UserContext));
                // The field has no bound value; this captured reference is how Submit reads what
                // the user typed.
                __builder2.AddComponentReferenceCapture(18, (__value) =>
                {
                    TxtCurrentPassword = (MudTextField<string>)__value;
                });
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(19, "\n            ");

                __builder2.OpenComponent<MudTextField<string>>(20);
                __builder2.AddComponentParameter(21, "Class", "my-2");
                __builder2.AddComponentParameter(22, "FullWidth", true);
                __builder2.AddComponentParameter(23, "InputType", InputType.Password);
                __builder2.AddComponentParameter(24, "Variant", Variant.Outlined);
                __builder2.AddComponentParameter(25, "Label", "NewPassword".Txt(UserContext));
                __builder2.AddComponentReferenceCapture(26, (__value) =>
                {
                    TxtNewPassword = (MudTextField<string>)__value;
                });
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(27, "\n            ");

                __builder2.OpenComponent<MudTextField<string>>(28);
                __builder2.AddComponentParameter(29, "Class", "my-2");
                __builder2.AddComponentParameter(30, "FullWidth", true);
                __builder2.AddComponentParameter(31, "InputType", InputType.Password);
                __builder2.AddComponentParameter(32, "Variant", Variant.Outlined);
                __builder2.AddComponentParameter(33, "Label", "ConfirmPassword".Txt(UserContext));
                __builder2.AddComponentReferenceCapture(34, (__value) =>
                {
                    TxtConfirmNewPassword = (MudTextField<string>)__value;
                });
                __builder2.CloseComponent();

                // Drawn under the fields, and only while the form is visible.
                if (ErrorMessage != null)
                {
                    __builder2.OpenComponent<MudAlert>(35);
                    __builder2.AddComponentParameter(36, "Class", "m-4");
                    __builder2.AddComponentParameter(37, "Severity", Severity.Error);
                    __builder2.AddAttribute(38, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(39, ErrorMessage);
                    }
                    ));
                    __builder2.CloseComponent();
                }
            }
        }
        ));
        __builder.AddAttribute(40, "DialogActions", (RenderFragment)((__builder2) =>
        {
            // Follows the same flag as the content so the buttons match what is shown: Cancel and
            // ChangePassword with the form, Close after success.
            if (!IsChangedSuccessfully)
            {
                __builder2.OpenComponent<MudButton>(41);
                __builder2.AddComponentParameter(42, "Class", "mx-1");
                __builder2.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                __builder2.AddComponentParameter(44, "Variant", Variant.Filled);
                __builder2.AddAttribute(45, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(46, "Cancel".Txt(UserContext));
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(47, "\n            ");

                __builder2.OpenComponent<MudButton>(48);
                __builder2.AddComponentParameter(49, "Class", "mx-1");
                __builder2.AddComponentParameter(50, "Color", Color.Primary);
                __builder2.AddComponentParameter(51, "Variant", Variant.Filled);
                __builder2.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                __builder2.AddAttribute(53, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(54, "ChangePassword".Txt(UserContext));
                }
                ));
                __builder2.AddComponentReferenceCapture(55, (__value) =>
                {
                    CloseButtonSubmit = (MudButton)__value;
                });
                __builder2.CloseComponent();
            }
            else
            {
                __builder2.OpenComponent<MudButton>(56);
                __builder2.AddComponentParameter(57, "Class", "mx-1");
                __builder2.AddComponentParameter(58, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                __builder2.AddComponentParameter(59, "Variant", Variant.Filled);
                __builder2.AddAttribute(60, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(61, "Close".Txt(UserContext));
                }
                ));
                __builder2.CloseComponent();
            }
        }
        ));
        __builder.CloseComponent();
    }
}

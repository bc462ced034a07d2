using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace FoodApp.Frontend.Components.Dialogs;

public class ChangePasswordDialog : ComponentBase
{
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
    [CascadingParameter] private Hubs Hubs { get; set; }
    [Inject] UserContext UserContext { get; set; }

    public MudTextField<string> TxtCurrentPassword { get; set; }
    public MudTextField<string> TxtNewPassword { get; set; }
    public MudTextField<string> TxtConfirmNewPassword { get; set; }
    public MudButton CloseButtonSubmit { get; set; }

    private string? ErrorMessage { get; set; }
    private bool IsChangedSuccessfully { get; set; }
    
    private async Task Submit()
    {
        if (TxtNewPassword.Value != TxtConfirmNewPassword.Value)
        {
            ErrorMessage = "PasswordsDoNotMatch".Txt(UserContext);
            return;
        }

        if (TxtCurrentPassword.Value == TxtNewPassword.Value)
        {
            ErrorMessage = "NewPasswordMustBeDifferentFromCurrent".Txt(UserContext);
            return;
        }

        if ((TxtNewPassword.Value?.Length ?? 0) < 8)
        {
            ErrorMessage = "PasswordMustBeAtLeast8CharactersLong".Txt(UserContext);
            return;
        }
        
        var response = await Hubs.Users.ChangePassword(UserContext, new IUserBff.ChangePasswordRequest(TxtCurrentPassword.Value, TxtNewPassword.Value));
        
        if (response.Error != null) {
            ErrorMessage = response.Error;
            return;
        }
        
        IsChangedSuccessfully = true;
    }
    
    private void Close()
    {
        MudDialog.Close(DialogResult.Ok(false));
    }

    private void Cancel()
    {
        MudDialog.Cancel();
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::MudBlazor.MudDialog>(0);
        __builder.AddAttribute(1, "DialogContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            if (IsChangedSuccessfully)
            {
                __builder2.OpenComponent<global::MudBlazor.MudAlert>(2);
                __builder2.AddComponentParameter(3, "Class", "m-4");
                __builder2.AddComponentParameter(4, "Severity", Severity.Success);
                __builder2.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(6, "PasswordChangedSuccessfully".Txt(UserContext));
                }
                ));
                __builder2.CloseComponent();
            }
            else
            {
                __builder2.OpenComponent<global::MudBlazor.MudAlert>(7);
                __builder2.AddComponentParameter(8, "Class", "m-4");
                __builder2.AddComponentParameter(9, "Severity", Severity.Info);
                __builder2.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(11, "EnterCurrentAndNewPassword".Txt(UserContext));
                }
                ));
                __builder2.CloseComponent();

                __builder2.OpenComponent<global::MudBlazor.MudTextField<string>>(12);
                __builder2.AddComponentParameter(13, "Class", "my-2");
                __builder2.AddComponentParameter(14, "FullWidth", true);
                __builder2.AddComponentParameter(15, "InputType", InputType.Password);
                __builder2.AddComponentParameter(16, "Variant", Variant.Outlined);
                __builder2.AddComponentParameter(17, "Label", "CurrentPassword".Txt(UserContext));
                __builder2.AddComponentReferenceCapture(18, (__value) =>
                {
                    TxtCurrentPassword = (global::MudBlazor.MudTextField<string>)__value;
                });
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(19, "\n            ");

                __builder2.OpenComponent<global::MudBlazor.MudTextField<string>>(20);
                __builder2.AddComponentParameter(21, "Class", "my-2");
                __builder2.AddComponentParameter(22, "FullWidth", true);
                __builder2.AddComponentParameter(23, "InputType", InputType.Password);
                __builder2.AddComponentParameter(24, "Variant", Variant.Outlined);
                __builder2.AddComponentParameter(25, "Label", "NewPassword".Txt(UserContext));
                __builder2.AddComponentReferenceCapture(26, (__value) =>
                {
                    TxtNewPassword = (global::MudBlazor.MudTextField<string>)__value;
                });
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(27, "\n            ");

                __builder2.OpenComponent<global::MudBlazor.MudTextField<string>>(28);
                __builder2.AddComponentParameter(29, "Class", "my-2");
                __builder2.AddComponentParameter(30, "FullWidth", true);
                __builder2.AddComponentParameter(31, "InputType", InputType.Password);
                __builder2.AddComponentParameter(32, "Variant", Variant.Outlined);
                __builder2.AddComponentParameter(33, "Label", "ConfirmPassword".Txt(UserContext));
                __builder2.AddComponentReferenceCapture(34, (__value) =>
                {
                    TxtConfirmNewPassword = (global::MudBlazor.MudTextField<string>)__value;
                });
                __builder2.CloseComponent();

                if (ErrorMessage != null)
                {
                    __builder2.OpenComponent<global::MudBlazor.MudAlert>(35);
                    __builder2.AddComponentParameter(36, "Class", "m-4");
                    __builder2.AddComponentParameter(37, "Severity", Severity.Error);
                    __builder2.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(39, ErrorMessage);
                    }
                    ));
                    __builder2.CloseComponent();
                }
            }
        }
        ));
        __builder.AddAttribute(40, "DialogActions", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            if (!IsChangedSuccessfully)
            {
                __builder2.OpenComponent<global::MudBlazor.MudButton>(41);
                __builder2.AddComponentParameter(42, "Class", "mx-1");
                __builder2.AddComponentParameter(43, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Action(Cancel)));
                __builder2.AddComponentParameter(44, "Variant", Variant.Filled);
                __builder2.AddAttribute(45, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(46, "Cancel".Txt(UserContext));
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(47, "\n            ");

                __builder2.OpenComponent<global::MudBlazor.MudButton>(48);
                __builder2.AddComponentParameter(49, "Class", "mx-1");
                __builder2.AddComponentParameter(50, "Color", Color.Primary);
                __builder2.AddComponentParameter(51, "Variant", Variant.Filled);
                __builder2.AddComponentParameter(52, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<System.Threading.Tasks.Task>(Submit)));
                __builder2.AddAttribute(53, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(54, "ChangePassword".Txt(UserContext));
                }
                ));
                __builder2.AddComponentReferenceCapture(55, (__value) =>
                {
                    CloseButtonSubmit = (global::MudBlazor.MudButton)__value;
                });
                __builder2.CloseComponent();
            }
            else
            {
                __builder2.OpenComponent<global::MudBlazor.MudButton>(56);
                __builder2.AddComponentParameter(57, "Class", "mx-1");
                __builder2.AddComponentParameter(58, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Action(Close)));
                __builder2.AddComponentParameter(59, "Variant", Variant.Filled);
                __builder2.AddAttribute(60, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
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

/*
 * Builds a registration page by writing its Blazor render tree by hand: a heading, an error alert,
 * five text fields, a submit button and a link to the login page. Each field that has a
 * ValueChanged callback copies its text into a private field, and the form's validity flows into
 * success, which enables the button. Clicking the button sends the collected name, email and
 * password through Hubs.Users.Register. On success the page records an analytics event and
 * navigates to the login page; otherwise it stores the returned message so the alert shows it on
 * the next render.
 */
using System.ComponentModel.DataAnnotations;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using static FoodApp.Shared.Interfaces.IUserBff;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Blazor.Analytics;
using FoodApp.Frontend.Shared;
using FoodApp.Shared.Interfaces;
using MudBlazor;

namespace FoodApp.Frontend.Pages.Auth;

[Route("/User/Register"), Layout(typeof(WebsiteLayout))]
public class Register : ComponentBase
{
    /// <summary>
    /// Supplied by an ancestor component rather than injected, so it must be cascaded before the
    /// button is clicked, because RegisterUser reads Hubs.Users.
    /// </summary>
    [CascadingParameter] private Hubs Hubs { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private UserContext UserContext { get; set; }
    [Inject] private IAnalytics Analytics { get; set; }

    private MudForm? form;
    /// <summary>
    /// Mirrors MudForm's validity through IsValidChanged; it starts false, so the button stays
    /// disabled until the form reports itself valid.
    /// </summary>
    private bool success;
    private string email;
    private string password;
    private string confirmPassword;
    /// <summary>
    /// Set only by a failed registration; while it is null or whitespace the alert is hidden.
    /// </summary>
    private string message;
    private string firstName;
    private string lastName;
    /// <summary>
    /// Bound two-way to the form's Errors, so it holds the latest validation messages the form
    /// reports.
    /// </summary>
    private string[] errors = { };

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diffing can match frames between renders; a
    /// new element needs its own number, and existing numbers must not be reused for other content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        // Each visible text is a key passed through Txt with UserContext rather than a literal
        // sentence.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Register".Txt(UserContext))));
        builder.CloseComponent();

        builder.OpenComponent<MudContainer>(3);
        builder.AddComponentParameter(4, "MaxWidth", MaxWidth.Medium);
        builder.AddComponentParameter(5, "Class", "my-3");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<MudPaper>(7);
            container.AddComponentParameter(8, "Class", "p-5 m-3");
            container.AddComponentParameter(9, "Elevation", 10);
            container.AddAttribute(10, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenElement(11, "h3");
                paper.AddAttribute(12, "class", "pb-3 w-100 text-center");
                paper.OpenElement(13, "strong");
                paper.AddContent(14, "Register".Txt(UserContext));
                paper.CloseElement();
                paper.CloseElement();

                paper.OpenComponent<MudForm>(15);
                // IsValid with IsValidChanged is a two-way binding: the callback is created with
                // this as receiver, so each change to validity re-renders the page and refreshes
                // the button's Disabled state.
                paper.AddComponentParameter(16, "IsValid", success);
                paper.AddComponentParameter(17, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => success = value));
                paper.AddComponentParameter(18, "Errors", errors);
                paper.AddComponentParameter(19, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => errors = value));
                paper.AddAttribute(20, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudAlert>(21);
                    content.AddComponentParameter(22, "Class", "my-2");
                    content.AddComponentParameter(23, "Severity", Severity.Error);
                    content.AddComponentParameter(24, "Variant", Variant.Filled);
                    // Recomputed on every render from message, so setting message and re-rendering
                    // is enough to show the server's error.
                    content.AddComponentParameter(25, "Hidden", string.IsNullOrWhiteSpace(message));
                    content.AddAttribute(26, "ChildContent", (RenderFragment)(alert => alert.AddContent(27, message)));
                    content.CloseComponent();

                    content.OpenComponent<MudTextField<string>>(28);
                    content.AddComponentParameter(29, "Class", "my-2");
                    content.AddComponentParameter(30, "Variant", Variant.Outlined);
                    content.AddComponentParameter(31, "Label", "FirstName".Txt(UserContext));
                    content.AddComponentParameter(32, "Required", true);
                    content.AddComponentParameter(33, "RequiredError", "FirstNameIsRequired".Txt(UserContext));
                    content.AddComponentParameter(34, "Value", firstName);
                    content.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, value => firstName = value));
                    content.CloseComponent();

                    content.OpenComponent<MudTextField<string>>(36);
                    content.AddComponentParameter(37, "Class", "my-2");
                    content.AddComponentParameter(38, "Variant", Variant.Outlined);
                    content.AddComponentParameter(39, "Label", "Name".Txt(UserContext));
                    content.AddComponentParameter(40, "Required", true);
                    content.AddComponentParameter(41, "RequiredError", "LastNameIsRequired".Txt(UserContext));
                    content.AddComponentParameter(42, "Value", lastName);
                    content.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => lastName = value));
                    content.CloseComponent();

                    content.OpenComponent<MudTextField<string>>(44);
                    content.AddComponentParameter(45, "Class", "my-2");
                    content.AddComponentParameter(46, "Variant", Variant.Outlined);
                    content.AddComponentParameter(47, "Label", "Email".Txt(UserContext));
                    content.AddComponentParameter(48, "Required", true);
                    content.AddComponentParameter(49, "RequiredError", "EmailIsRequired".Txt(UserContext));
                    // A DataAnnotations attribute is passed as the validator; its ErrorMessage is
                    // the translated text shown for a malformed address.
                    content.AddComponentParameter(50, "Validation", new EmailAddressAttribute { ErrorMessage = "InvalidEmail".Txt(UserContext) });
                    content.AddComponentParameter(51, "Value", email);
                    content.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<string>(this, value => email = value));
                    content.CloseComponent();

                    content.OpenComponent<MudTextField<string>>(53);
                    content.AddComponentParameter(54, "Class", "my-2");
                    content.AddComponentParameter(55, "Variant", Variant.Outlined);
                    content.AddComponentParameter(56, "Label", "Password".Txt(UserContext));
                    content.AddComponentParameter(57, "HelperText", "ChooseAStrongPassword".Txt(UserContext));
                    content.AddComponentParameter(58, "InputType", InputType.Password);
                    // Wrapped in an explicit Func so the parameter receives a delegate that
                    // returns a sequence of messages; an empty sequence means the value is valid.
                    content.AddComponentParameter(59, "Validation", new Func<string, IEnumerable<string>>(PasswordStrength));
                    content.AddComponentParameter(60, "Required", true);
                    content.AddComponentParameter(61, "RequiredError", "PasswordIsRequired".Txt(UserContext));
                    content.AddComponentParameter(62, "Value", password);
                    content.AddComponentParameter(63, "ValueChanged", EventCallback.Factory.Create<string>(this, value => password = value));
                    content.CloseComponent();

                    // This field has no Value or ValueChanged, so the repeated password is kept
                    // only inside the text field and reaches the page solely as the argument to
                    // PasswordMatch.
                    content.OpenComponent<MudTextField<string>>(64);
                    content.AddComponentParameter(65, "Class", "my-2");
                    content.AddComponentParameter(66, "Variant", Variant.Outlined);
                    content.AddComponentParameter(67, "Label", "ConfirmPassword".Txt(UserContext));
                    content.AddComponentParameter(68, "HelperText", "RepeatPassword".Txt(UserContext));
                    content.AddComponentParameter(69, "InputType", InputType.Password);
                    // Validated against the current password field, so confirming only succeeds
                    // when both texts are equal.
                    content.AddComponentParameter(70, "Validation", new Func<string, string?>(PasswordMatch));
                    content.CloseComponent();

                    content.OpenElement(71, "div");
                    content.AddAttribute(72, "class", "d-flex align-center justify-space-between");
                    content.OpenComponent<MudButton>(73);
                    content.AddComponentParameter(74, "Size", Size.Large);
                    content.AddComponentParameter(75, "FullWidth", true);
                    content.AddComponentParameter(76, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RegisterUser));
                    content.AddComponentParameter(77, "Variant", Variant.Filled);
                    content.AddComponentParameter(78, "Color", Color.Primary);
                    // Inverted success: the button is clickable only while the form is valid.
                    content.AddComponentParameter(79, "Disabled", !success);
                    content.AddComponentParameter(80, "Class", "my-3");
                    content.AddAttribute(81, "ChildContent", (RenderFragment)(button => button.AddContent(82, "Register".Txt(UserContext))));
                    content.CloseComponent();
                    content.CloseElement();
                }));
                // Stores the rendered MudForm instance in form once the component has been
                // created.
                paper.AddComponentReferenceCapture(83, value => form = (MudForm)value);
                paper.CloseComponent();
            }));
            container.CloseComponent();

            // Placed after the paper closes, so the login prompt sits below the card but still
            // inside the container.
            container.AddMarkupContent(84, "<br>");
            container.OpenElement(85, "div");
            container.AddAttribute(86, "class", "w-100 text-center");
            container.AddContent(87, "AlreadyHaveAnAccount".Txt(UserContext));
            container.AddContent(88, " ");
            container.OpenElement(89, "a");
            container.AddAttribute(90, "href", "/User/Login");
            container.AddContent(91, "Login".Txt(UserContext));
            container.CloseElement();
            container.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Written as an iterator: blank or whitespace input yields exactly one message and stops,
    /// while any other input yields nothing and counts as valid. For example "   " gives one
    /// message and "a" gives none.
    /// </summary>
    private IEnumerable<string> PasswordStrength(string pw)
    {
        if (string.IsNullOrWhiteSpace(pw))
        {
            yield return "PasswordIsRequired".Txt(UserContext);
            yield break;
        }
    }

    /// <summary>
    /// Compares with ordinal string equality against the password field; for example password "abc"
    /// with confirmation "abd" returns the mismatch text, while "abc" and "abc" return null, which
    /// the text field reads as valid.
    /// </summary>
    private string? PasswordMatch(string arg)
    {
        if (password != arg)
            return "PasswordsDoNotMatch".Txt(UserContext);
        return null;
    }

    /// <summary>
    /// Handles the button click; the request is built from the fields in the order email, password,
    /// first name, last name.
    /// </summary>
    private async Task RegisterUser()
    {
        var response = await Hubs.Users.Register(new RegisterRequest(email, password, firstName, lastName));
        if (response.IsSuccess)
        {
            // Sends the event name with an empty property dictionary, so no form data goes to
            // analytics.
            Analytics.TrackEvent("user_register", new Dictionary<string, string>());
            // The accountCreated query flag is passed to the login page; the return stops the
            // failure branch from running.
            NavigationManager.NavigateTo("/User/Login?accountCreated=true");
            return;
        }

        // The returned text replaces any earlier message, and StateHasChanged re-renders the page
        // so the alert becomes visible with it.
        message = response.Message;
        StateHasChanged();
    }
}

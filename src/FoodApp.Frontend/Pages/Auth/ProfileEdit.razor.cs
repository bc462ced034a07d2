/*
 * Blazor page for editing the signed-in user's profile, whose fields are read straight from
 * UserContext.User. Saving sends those fields through the cascaded Hubs' user hub, and the page
 * also opens a password-change dialog and asks the hub to reload the language.
 */
using System.Threading.Tasks;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace FoodApp.Frontend.Pages.Auth
{
    [Route("/User/ProfileEdit")]
    public partial class ProfileEdit
    {
        /// <summary>
        /// Must be supplied by an ancestor as a cascading value, because it is used without a null
        /// check.
        /// </summary>
        [CascadingParameter] private Hubs Hubs { get; set; } = null!;
        [Inject] UserContext UserContext { get; set; } = null!;
        [Inject] IDialogService Dialog { get; set; } = null!;

        protected override async Task OnParametersSetAsync()
        {
            await RefreshData();
        }

        private async Task RefreshData()
        {
            if (UserContext?.User != null)
            {
            }
        }

        private async Task SaveProfile()
        {
            // Reads UserContext.User without a null check, so saving with no user throws; the
            // arguments are positional and must keep the request's parameter order.
            var updateData = new IUserBff.UpdateUserRequest(
                UserContext.User.ProfilePicture,
                UserContext.User.CoverPicture,
                UserContext.User.FirstName,
                UserContext.User.LastName,
                UserContext.User.DisplayName,
                UserContext.User.AboutMe,
                UserContext.User.Country,
                UserContext.User.PostalCode,
                UserContext.User.BirthYear,
                UserContext.User.BaseMetabolism,
                UserContext.User.Sex,
                UserContext.User.Language
            );
            await Hubs.Users.UpdateUser(UserContext, updateData);
            await RefreshData();
        }

        private async Task ChangePassword()
        {
            // Passes the injected dialog service to the shared helper so it can open the dialog.
            await Dialogs.ShowChangePasswordDialog(UserContext, Dialog);
        }
        private async Task LanguageChanged()
        {
          // Passes the whole user context so the hub can reload the language for this user.
          await Hubs.Users.ReloadLanguage(UserContext);
        }
    }
}

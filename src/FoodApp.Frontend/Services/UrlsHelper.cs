/*
 * Static helpers for client-side URL checks: one decides from the current address whether a page
 * may be shown without signing in, and the other whether a user-entered link is an absolute web
 * address.
 */
using Microsoft.AspNetCore.Components;
using System.Net.Http;
using System.Net.Http.Json;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;
using FoodApp.Shared.Entities;
using Microsoft.Extensions.Caching.Memory;
using System.Collections.Generic;
using System;
using System.Linq;
using Microsoft.Extensions.Configuration;
using static FoodApp.Shared.Interfaces.IUserBff;
using MudBlazor;
using FoodApp.Shared.Enums;

namespace FoodApp.Frontend.Services
{
    public class UrlsHelper
    {
        private static string GetUrlPath(NavigationManager navigationManager)
        {
            return navigationManager.Uri.Replace(navigationManager.BaseUri, "/");
        }

        public UrlsHelper()
        {
        }

        static public bool IsNoLoginRequired(NavigationManager navigationManager)
        {
            List<string> tab = new List<string>();
            tab.Add("/User/Register");
            tab.Add("/User/Login");
            tab.Add("/User/ResetPassword");
            tab.Add("/User/VerifyEmail");
            tab.Add("/User/GoogleLoginCallback");
            tab.Add("/Home");
            tab.Add("/Contact");
            tab.Add("/Plans");

            var path = GetUrlPath(navigationManager);
            // Matching is by case-sensitive prefix, so "/User/Login?next=a" and "/Homepage" also
            // pass, while "/home" does not.
            return tab.Any(x => path.StartsWith(x));
        }

        /// <summary>Whether a link entered by a user may be opened: an absolute http or https address.</summary>
        static public bool IsWebLink(string? url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}

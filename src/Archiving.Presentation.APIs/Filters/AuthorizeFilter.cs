/*
 * Guards a controller or action per request by resolving the current user and the database context
 * from the request's services. It then checks the Permission table for a row matching the user's
 * role, the routed controller name and this attribute's Action string. Access depends on Action
 * matching a stored PageAction.Action exactly.
 */
using System;
using System.Linq;
using Archiving.Core.Common.ICommon;
using Archiving.Core.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;

namespace Archiving.Presentation.APIs.Filters
{
    // 401 without a signed-in user; 403 unless the user's role holds the Permission on (this controller, action).
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class AuthorizeFilter : Attribute, IAuthorizationFilter
    {
        public AuthorizeFilter(string action)
        {
            Action = action;
        }

        public string Action { get; }

        public void OnAuthorization(AuthorizationFilterContext context)
        {
            var services = context.HttpContext.RequestServices;
            var user = services.GetRequiredService<IHttpHelper>().CurrentUser;
            if (user == null)
            {
                context.Result = new UnauthorizedResult();
                return;
            }
            // The controller route value is the class name without its Controller suffix, the same
            // form Seed stores as Page.
            var page = (string)context.RouteData.Values["controller"];
            // The Permission lookup hits the database on every request that carries this
            // attribute.
            var allowed = services.GetRequiredService<ArchivingContext>().Permissions
                .Any(p => p.RoleId == user.RoleId && p.PageAction.Page == page && p.PageAction.Action == Action);
            // Leaving Result unset lets the request continue to the action.
            if (!allowed)
                context.Result = new ForbidResult();
        }
    }
}

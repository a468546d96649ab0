/*
 * Turns the claims on the current request's principal into a UserDTO so services can learn the
 * caller's user, company and role ids. It reads through IHttpContextAccessor on every access and
 * keeps no state of its own.
 */
using Archiving.Core.Common.ICommon;
using Archiving.Core.DataModels.DTOs.Account;
using Microsoft.AspNetCore.Http;

namespace Archiving.Core.Common
{
    public class HttpHelper : IHttpHelper
    {
        /// <summary>
        /// The claim type names CurrentUser looks up; whatever issues the token has to write its
        /// claims under these exact names.
        /// </summary>
        public const string UserIdClaim = "UserId", CompanyIdClaim = "CompanyId", RoleIdClaim = "RoleId";
        private readonly IHttpContextAccessor _httpContextAccessor;

        public HttpHelper(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        // The signed-in user from the token's claims, null when there is none.
        public UserDTO CurrentUser
        {
            get
            {
                var principal = _httpContextAccessor.HttpContext?.User;
                if (principal?.Identity?.IsAuthenticated != true)
                    return null;
                // Only Id, CompanyId and RoleId are filled. A missing claim makes FindFirst return
                // null and the read throws, and so does a value that long.Parse cannot read.
                return new UserDTO
                {
                    Id = long.Parse(principal.FindFirst(UserIdClaim).Value),
                    CompanyId = long.Parse(principal.FindFirst(CompanyIdClaim).Value),
                    RoleId = long.Parse(principal.FindFirst(RoleIdClaim).Value)
                };
            }
        }
    }
}

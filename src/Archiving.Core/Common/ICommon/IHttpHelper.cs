/*
 * Lets callers get the signed-in user without reaching into HttpContext themselves.
 */
using Archiving.Core.DataModels.DTOs.Account;

namespace Archiving.Core.Common.ICommon
{
    public interface IHttpHelper
    {
        UserDTO CurrentUser { get; }
    }
}

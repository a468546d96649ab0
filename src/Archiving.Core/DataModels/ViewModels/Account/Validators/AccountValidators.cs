/*
 * FluentValidation rules for incoming account view models. Login and registration need a non-empty
 * Email and Password, and roles and groups need a non-empty Name. NotEmpty rejects null, empty and
 * whitespace-only strings, and no format or length check is made.
 */
using FluentValidation;

namespace Archiving.Core.DataModels.ViewModels.Account.Validators
{
    public class LoginVMValidator : AbstractValidator<LoginVM>
    {
        public LoginVMValidator()
        {
            RuleFor(x => x.Email).NotEmpty();
            RuleFor(x => x.Password).NotEmpty();
        }
    }

    /// <summary>
    /// Name, CompanyId, RoleId and GroupId are not checked, so a registration with CompanyId or
    /// RoleId 0 passes.
    /// </summary>
    public class UserRegisterVMValidator : AbstractValidator<UserRegisterVM>
    {
        public UserRegisterVMValidator()
        {
            RuleFor(x => x.Email).NotEmpty();
            RuleFor(x => x.Password).NotEmpty();
        }
    }

    public class RoleVmValidator : AbstractValidator<RoleVm>
    {
        public RoleVmValidator()
        {
            RuleFor(x => x.Name).NotEmpty();
        }
    }

    public class GroupVMValidator : AbstractValidator<GroupVM>
    {
        public GroupVMValidator()
        {
            RuleFor(x => x.Name).NotEmpty();
        }
    }
}

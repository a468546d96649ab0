/*
 * View models at the API edge for accounts: login and registration input, user output that
 * includes tokens, company, role, group, page action and permission records, and two shapes of
 * user-to-schema link.
 */
namespace Archiving.Core.DataModels.ViewModels.Account
{
    public class LoginVM
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// Checked by UserRegisterVMValidator, which only requires Email and Password.
    /// </summary>
    public class UserRegisterVM
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public long CompanyId { get; set; }
        public long RoleId { get; set; }
        public long? GroupId { get; set; }
    }

    /// <summary>
    /// Filled from UserDTO. It has no Password member, so a password held in the DTO is never
    /// copied into it.
    /// </summary>
    public class UserVM
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public long CompanyId { get; set; }
        public long RoleId { get; set; }
        public long? GroupId { get; set; }
        public string Token { get; set; }
        public string RefreshToken { get; set; }
    }

    public class CompanyVM
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string MainDirectoryPath { get; set; }
    }

    public class RoleVm
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long CompanyId { get; set; }
    }

    public class GroupVM
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long CompanyId { get; set; }
    }

    public class PageActionVM
    {
        public long Id { get; set; }
        public string Page { get; set; }
        public string Action { get; set; }
    }

    public class PermissionVM
    {
        public long Id { get; set; }
        public long RoleId { get; set; }
        public long PageActionId { get; set; }
    }

    public class UserSchemaVM
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long SchemaId { get; set; }
    }

    /// <summary>
    /// Adds the schema's name to the link; it is filled from UserSchemaDTO, whose SchemaName comes
    /// from flattening Schema.Name.
    /// </summary>
    public class UserSchemaInfoVM
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long SchemaId { get; set; }
        public string SchemaName { get; set; }
    }
}

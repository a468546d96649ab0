/*
 * Data carriers between the account services and the layers above them: login and token-refresh
 * input, user, company, role and group records, page actions, role permissions and user-to-schema
 * links. UserDTO serves both as the current-user value HttpHelper builds from claims and as the
 * user record mapped to and from the User entity.
 */
namespace Archiving.Core.DataModels.DTOs.Account
{
    public class LoginDTO
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }

    public class RefreshTokenDTO
    {
        public string Token { get; set; }
        public string RefreshToken { get; set; }
    }

    public class UserDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// The entity stores PasswordHash instead, and no mapping in MappingProfile fills this
        /// member from it.
        /// </summary>
        public string Password { get; set; }
        public long CompanyId { get; set; }
        public long RoleId { get; set; }
        public long? GroupId { get; set; }
        public GroupDTO Group { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// Both User mappings ignore RefreshToken, so AutoMapper neither copies it out of the
        /// entity nor writes it back.
        /// </summary>
        public string RefreshToken { get; set; }
    }

    public class CompanyDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string MainDirectoryPath { get; set; }
    }

    public class RolesDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long CompanyId { get; set; }
    }

    public class GroupDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long CompanyId { get; set; }
    }

    public class PageActionDTO
    {
        public long Id { get; set; }
        public string Page { get; set; }
        public string Action { get; set; }
    }

    public class PermissionDTO
    {
        public long Id { get; set; }
        public long RoleId { get; set; }
        public long PageActionId { get; set; }
    }

    public class UserSchemaDTO
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long SchemaId { get; set; }
        /// <summary>
        /// When mapped from a UserSchema, AutoMapper flattens the entity's Schema.Name into
        /// SchemaName. Mapping back to the entity ignores the nested Schema.
        /// </summary>
        public string SchemaName { get; set; }
        public Document.SchemaDTO Schema { get; set; }
    }
}

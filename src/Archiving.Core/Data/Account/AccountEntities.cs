/*
 * Defines the account entities: companies, users who have one role and an optional group, roles
 * that carry permission rows, and join rows that link a role to a page action or a user to a
 * document schema. Users, roles and groups keep CompanyId as a plain number with no navigation to
 * Company.
 */
using System;
using System.Collections.Generic;
using Archiving.Core.Data.Document;

namespace Archiving.Core.Data.Account
{
    public class Company : BaseEntity
    {
        public string Name { get; set; }
        public string MainDirectoryPath { get; set; }
    }

    public class User : BaseEntity
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string PasswordHash { get; set; }
        public long CompanyId { get; set; }
        public long RoleId { get; set; }
        public Role Role { get; set; }
        /// <summary>
        /// Nullable, so a user need not belong to any group.
        /// </summary>
        public long? GroupId { get; set; }
        public Group Group { get; set; }
        /// <summary>
        /// The refresh token and its expiry sit on the user row itself, so each user holds at most
        /// one refresh token at a time.
        /// </summary>
        public string RefreshToken { get; set; }
        public DateTime RefreshTokenExpiryTime { get; set; }
    }

    public class Role : BaseEntity
    {
        public string Name { get; set; }
        public long CompanyId { get; set; }
        public ICollection<Permission> Permissions { get; set; }
    }

    public class Group : BaseEntity
    {
        public string Name { get; set; }
        public long CompanyId { get; set; }
        public ICollection<User> Users { get; set; }
    }

    public class PageAction : BaseEntity
    {
        public string Page { get; set; }
        public string Action { get; set; }
    }

    /// <summary>
    /// Each row grants one PageAction to one Role; PermissionService.UpdatePermissions deletes and
    /// rewrites all of a role's rows together.
    /// </summary>
    public class Permission : BaseEntity
    {
        public long RoleId { get; set; }
        public Role Role { get; set; }
        public long PageActionId { get; set; }
        public PageAction PageAction { get; set; }
    }

    public class UserSchema : BaseEntity
    {
        public long UserId { get; set; }
        public User User { get; set; }
        public long SchemaId { get; set; }
        public Schema Schema { get; set; }
    }
}

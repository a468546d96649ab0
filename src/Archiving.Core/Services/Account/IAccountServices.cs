/*
 * Contracts for the account services: users, companies, roles, groups, page actions, permissions
 * and user schemas. Uniqueness checks are declared apart from the create and update methods.
 * GroupService's CreateGroup does no check itself, so a caller runs the check first and refuses a
 * clash on its own. The account tests expect such clashes to come back as messages in the response
 * body.
 */
using System.Collections.Generic;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.Models;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Account;

namespace Archiving.Core.Services.Account
{
    public interface IUserService
    {
        UserDTO Get(long id);
        IEnumerable<UserDTO> Get();
        UserDTO Login(LoginDTO loginDTO);
        UserDTO RefreshToken(RefreshTokenDTO refreshTokenDTO);
        /// <summary>
        /// Two overloads check the same rule for the registration form and for the input model.
        /// </summary>
        bool checkIsUniqueUser(UserRegisterVM user);
        bool checkIsUniqueUser(UserInputModel user);
        UserDTO Register(UserDTO userDTO);
        UserDTO UpdateUser(UserDTO userDTO);
        /// <summary>
        /// After deletion the user no longer appears in the results of Get, as the user lifecycle
        /// test checks.
        /// </summary>
        void DeleteUser(long id);
        IEnumerable<UserDTO> GetCompanyUsers(long companyId);
        /// <summary>
        /// Takes the same SearchSetting conditions that a saved Query stores as a JSON array.
        /// </summary>
        IEnumerable<UserDTO> GetAdvancedSearchResult(ICollection<SearchSetting> searchSettings);
    }

    public interface ICompanyService
    {
        CompanyDTO GetCompany(long id);
    }

    public interface IRolesService
    {
        bool checkIsUniqueRole(RoleVm role);
        RolesDTO CreateRole(RolesDTO roleDTO);
        void UpdateRole(RolesDTO roleDTO);
        RolesDTO GetRole(long id);
        List<RolesDTO> GetRoles();
        void DeleteRole(long id);
        List<RolesDTO> GetCompanyRoles(long companyId);
    }

    public interface IGroupService
    {
        bool checkIsUniqueGroup(GroupVM group);
        GroupDTO CreateGroup(GroupDTO groupDTO);
        GroupDTO GetGroup(long id);
        List<UserDTO> GetGroupUsers(long groupId);
        List<GroupDTO> GetCompanyGroups(long companyId);
        GroupDTO UpdateGroup(GroupDTO groupDTO);
        BaseResponse<string> DeleteGroup(long id);
    }

    public interface IPageActionService
    {
        List<PageActionDTO> GetPageActionByRole(long roleId);
    }

    public interface IPermissionService
    {
        List<PermissionDTO> GetPermissionsByRole(long roleId);
        /// <summary>
        /// The list replaces the role's page actions: the permissions test expects
        /// GetPermissionsByRole and GetPageActionByRole to return just the ids sent.
        /// </summary>
        void UpdatePermissions(long roleId, List<long> pageActionIds);
    }

    public interface IUserSchemaService
    {
        UserSchemaDTO CreateUserSchema(UserSchemaDTO userSchemaDTO);
        UserSchemaDTO UpdateUserSchema(UserSchemaDTO userSchemaDTO);
        UserSchemaDTO GetSchema(long id);
        List<UserSchemaDTO> GetUserSchemas();
        List<SchemaDTO> GetAllUserSchemas();
        List<UserSchemaDTO> GetUserSchemasByUser(long userId);
        void UpdateSchemaPermissions(long userId, List<UserSchemaDTO> schemas);
    }
}

/*
 * Stores roles per company. Inherited CrudService members do the plain reads and writes under
 * role-specific names, while the uniqueness check and the company list query the Roles table
 * directly.
 */
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Data;
using Archiving.Core.Data.Account;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.ViewModels.Account;
using AutoMapper;

namespace Archiving.Core.Services.Account
{
    public class RolesService : CrudService<Role, RolesDTO>, IRolesService
    {
        public RolesService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        /// <summary>
        /// True when no other role in the same company has this name, skipping the row with the
        /// role's own Id. For example, Name "Admin" with CompanyId 3 and Id 5 clashes only with an
        /// "Admin" in company 3 whose Id is not 5.
        /// </summary>
        public bool checkIsUniqueRole(RoleVm role) =>
            !_context.Roles.Any(r => r.Name == role.Name && r.CompanyId == role.CompanyId && r.Id != role.Id);

        public RolesDTO CreateRole(RolesDTO roleDTO) => Add(roleDTO);

        public void UpdateRole(RolesDTO roleDTO) => Update(roleDTO);

        public RolesDTO GetRole(long id) => Get(id);

        public List<RolesDTO> GetRoles() => GetAll().ToList();

        public void DeleteRole(long id) => Delete(id);

        public List<RolesDTO> GetCompanyRoles(long companyId) =>
            _mapper.Map<List<RolesDTO>>(_context.Roles.Where(r => r.CompanyId == companyId).ToList());
    }
}

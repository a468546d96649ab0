/*
 * Reads and replaces a role's Permission rows. Reading maps the rows as they are stored, and
 * updating swaps the whole set in one save.
 */
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Data;
using Archiving.Core.Data.Account;
using Archiving.Core.DataModels.DTOs.Account;
using AutoMapper;

namespace Archiving.Core.Services.Account
{
    public class PermissionService : ServiceBase, IPermissionService
    {
        public PermissionService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        public List<PermissionDTO> GetPermissionsByRole(long roleId) =>
            _mapper.Map<List<PermissionDTO>>(_context.Permissions.Where(p => p.RoleId == roleId).ToList());

        // The role holds exactly the page actions given.
        public void UpdatePermissions(long roleId, List<long> pageActionIds)
        {
            // Deletion and insertion are both queued and then committed by one SaveChanges, which
            // EF Core runs in a single database transaction. Example: a role holding actions 1 and
            // 2 that is given 2 and 5 ends up with exactly 2 and 5, and action 2's row is deleted
            // and inserted again. An empty list clears the role, and a repeated id gives a
            // duplicate row.
            _context.Permissions.RemoveRange(_context.Permissions.Where(p => p.RoleId == roleId));
            _context.Permissions.AddRange(pageActionIds.Select(id => new Permission { RoleId = roleId, PageActionId = id }));
            _context.SaveChanges();
        }
    }
}

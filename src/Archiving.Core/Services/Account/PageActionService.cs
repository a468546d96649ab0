/*
 * Lists the page actions a role may perform. It follows that role's Permission rows to their
 * PageAction and maps the resulting list to DTOs.
 */
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Data;
using Archiving.Core.DataModels.DTOs.Account;
using AutoMapper;

namespace Archiving.Core.Services.Account
{
    public class PageActionService : ServiceBase, IPageActionService
    {
        public PageActionService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        /// <summary>
        /// An unknown roleId, or a role with no permissions, yields an empty list. A page action
        /// granted twice appears twice.
        /// </summary>
        public List<PageActionDTO> GetPageActionByRole(long roleId) =>
            _mapper.Map<List<PageActionDTO>>(_context.Permissions.Where(p => p.RoleId == roleId).Select(p => p.PageAction).ToList());
    }
}

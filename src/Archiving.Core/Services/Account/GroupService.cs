/*
 * Manages groups on top of the shared CRUD base: create, read, update and delete go through the
 * inherited Add, Get, Update and Delete. The company listing and the user listing query the
 * context directly and map rows to DTOs with AutoMapper.
 */
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Data;
using Archiving.Core.Data.Account;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Account;
using AutoMapper;

namespace Archiving.Core.Services.Account
{
    public class GroupService : CrudService<Group, GroupDTO>, IGroupService
    {
        public GroupService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        /// <summary>
        /// Names are unique within a company; excluding the group's own Id lets an update keep its
        /// current name.
        /// </summary>
        public bool checkIsUniqueGroup(GroupVM group) =>
            !_context.Groups.Any(g => g.Name == group.Name && g.CompanyId == group.CompanyId && g.Id != group.Id);

        /// <summary>
        /// No uniqueness check happens here, so checkIsUniqueGroup has to be called first.
        /// </summary>
        public GroupDTO CreateGroup(GroupDTO groupDTO) => Add(groupDTO);

        public GroupDTO GetGroup(long id) => Get(id);

        public List<UserDTO> GetGroupUsers(long groupId) =>
            _mapper.Map<List<UserDTO>>(_context.Users.Where(u => u.GroupId == groupId).ToList());

        public List<GroupDTO> GetCompanyGroups(long companyId) =>
            _mapper.Map<List<GroupDTO>>(_context.Groups.Where(g => g.CompanyId == companyId).ToList());

        public GroupDTO UpdateGroup(GroupDTO groupDTO) => Update(groupDTO);

        public BaseResponse<string> DeleteGroup(long id)
        {
            // Users of the deleted group keep their rows; the model's SetNull rule clears their
            // GroupId.
            Delete(id);
            return new BaseResponse<string>("Deleted Successfully");
        }
    }
}

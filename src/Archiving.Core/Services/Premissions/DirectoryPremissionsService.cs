/*
 * Grants users directory permissions through the context's GrantDirectory, for single users, whole
 * groups or a directory's descendants. It also returns a company directory tree with one user's
 * permission rows. The permission names come from the DirectoryPremissions enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Data;
using Archiving.Core.DataModels.DTOs.DirectoryManagement;
using Archiving.Core.DataModels.DTOs.Premissions;
using Archiving.Core.Services.DirectoryManagement;
using Archiving.Shared.Enums;
using AutoMapper;

namespace Archiving.Core.Services.Premissions
{
    public class DirectoryPremissionsService : ServiceBase, IDirectoryPremissionsService
    {
        public DirectoryPremissionsService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        public List<string> GetAllDirectoryPrecmissions() => Enum.GetNames<DirectoryPremissions>().ToList();

        public bool UpdateDirectoryPremissionsForUser(List<UserDirectoryDTO> userDirectories)
        {
            // The mapper turns each entry's permissions into a string before the grant; the result
            // is always true.
            userDirectories.ForEach(u => _context.GrantDirectory(u.UserId, u.DirectoryId, _mapper.Map<string>(u.Premissions)));
            return true;
        }

        /// <summary>
        /// Loads the group's users first, then grants each one in turn, and maps GrantDirectory's
        /// results for the response.
        /// </summary>
        public List<UserDirectoryDTO> UpdateDirectoryPremissionsForGroup(DirectoryGroupPremissionsDTO groupPremissions) =>
            _mapper.Map<List<UserDirectoryDTO>>(_context.Users.Where(u => u.GroupId == groupPremissions.GroupId).ToList()
                .Select(u => _context.GrantDirectory(u.Id, groupPremissions.DirectoryId, _mapper.Map<string>(groupPremissions.Premissions)))
                .ToList());

        // The user's names on the directory, copied to every directory below it.
        public bool CopyPermissionsToChildren(long directoryId, long selectedUserId)
        {
            // A user with no entry on the directory yields an empty string, which is then granted
            // to every descendant.
            var premissions = _context.UserDirectories.FirstOrDefault(u => u.UserId == selectedUserId && u.DirectoryId == directoryId)?.Premissions ?? "";
            var parents = new List<long> { directoryId };
            while (parents.Count > 0)
            {
                // ToList runs the query at once, so it reads the previous level before parents is
                // reassigned. Directory 1, with children 2 and 3 and grandchild 4, gives [2,3],
                // then [4], then an empty list that ends the loop.
                parents = _context.Directories.Where(d => d.ParentDirectoryId.HasValue && parents.Contains(d.ParentDirectoryId.Value)).Select(d => d.Id).ToList();
                parents.ForEach(child => _context.GrantDirectory(selectedUserId, child, premissions));
            }
            return true;
        }

        public DirectoryTreeWithPermissionsDTO GetUserDirectoriesTree(long selectedUserId)
        {
            // The tree covers the whole company of the selected user, while UserDirectories holds
            // only that user's rows.
            var companyId = _context.Users.Find(selectedUserId).CompanyId;
            return new DirectoryTreeWithPermissionsDTO
            {
                Tree = DirectoryService.BuildTree(_context.Directories.Where(d => d.CompanyId == companyId).ToList()),
                UserDirectories = _mapper.Map<List<UserDirectoryDTO>>(_context.UserDirectories.Where(u => u.UserId == selectedUserId).ToList())
            };
        }
    }
}

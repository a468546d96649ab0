/*
 * Creates, renames, reads and deletes archive directories, keeping each one's folder on disk in
 * step with its row. Creation saves the row first so its Id can be granted to the current user and
 * its path resolved. Renames and deletes compute folder paths from the database before changing
 * rows. The static UserDirectories and BuildTree helpers turn the directories a user holds into
 * nested nodes, and directory copying reuses AllPremissions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Archiving.Core.Common.ICommon;
using Archiving.Core.Data;
using Archiving.Core.Data.DirectoryManagement;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.DTOs.DirectoryManagement;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Shared.Enums;
using AutoMapper;
using Microsoft.EntityFrameworkCore;

namespace Archiving.Core.Services.DirectoryManagement
{
    public class DirectoryService : ServiceBase, IDirectoryService
    {
        /// <summary>
        /// Comma-joined names of every DirectoryPremissions member, the string GrantDirectory
        /// stores for full access.
        /// </summary>
        public static readonly string AllPremissions = string.Join(",", Enum.GetNames<DirectoryPremissions>());
        private readonly IHttpHelper _httpHelper;

        public DirectoryService(ArchivingContext context, IMapper mapper, IHttpHelper httpHelper) : base(context, mapper)
        {
            _httpHelper = httpHelper;
        }

        public DirectoryDTO CreateDirectory(CreateDirectoryDTO dto)
        {
            var user = _httpHelper.CurrentUser;
            var directory = new ArchiveDirectory { Name = ArchivingContext.EntryName(dto.Name), ParentDirectoryId = dto.ParentDirectoryId, CompanyId = user.CompanyId };
            _context.Directories.Add(directory);
            // GrantDirectory and the path walk both need the Id, so the row is saved before either
            // runs.
            _context.SaveChanges();
            _context.GrantDirectory(user.Id, directory.Id, AllPremissions);
            // Directory.CreateDirectory also creates missing parent folders and does nothing if
            // the folder already exists.
            Directory.CreateDirectory(_context.FullDirectoryPath(directory.Id));
            return _mapper.Map<DirectoryDTO>(directory);
        }

        public DirectoryDTO GetById(long id) => _mapper.Map<DirectoryDTO>(_context.Directories.Find(id));

        public DirectoryDTO UpdateDirectory(DirectoryDTO dto)
        {
            var directory = _context.Directories.Find(dto.Id);
            // Read before Name changes, since the path walk reads the tracked entity.
            var oldPath = _context.FullDirectoryPath(directory.Id);
            directory.Name = ArchivingContext.EntryName(dto.Name);
            var newPath = _context.FullDirectoryPath(directory.Id);
            // An unchanged name leaves the folder alone; child folders move with it, and their
            // rows need no change.
            if (oldPath != newPath)
                Directory.Move(oldPath, newPath);
            _context.SaveChanges();
            return _mapper.Map<DirectoryDTO>(directory);
        }

        /// <summary>
        /// First throws when no directory has the id; the query filter also applies to the included
        /// Documents, so trashed ones are left out.
        /// </summary>
        public DirectoryDTO GetDirectoryContents(long directoryId) =>
            _mapper.Map<DirectoryDTO>(_context.Directories.Include(d => d.ChildDirectories).Include(d => d.Documents).First(d => d.Id == directoryId));

        public DirectoryDTO GetDirectoryWithDocuments(long directoryId) =>
            _mapper.Map<DirectoryDTO>(_context.Directories.Include(d => d.Documents).First(d => d.Id == directoryId));

        public List<UserDTO> GetDirectoryUsers(long directoryId) =>
            _mapper.Map<List<UserDTO>>(_context.UserDirectories.Where(u => u.DirectoryId == directoryId).Select(u => u.User).ToList());

        /// <summary>
        /// The filtered Include loads only this user's UserDirectory rows, so the mapped directory
        /// carries that user's permissions alone.
        /// </summary>
        public DirectoryDTO GetDirectoryPremissions(long directoryId, long userId) =>
            _mapper.Map<DirectoryDTO>(_context.Directories.Include(d => d.UserDirectories.Where(u => u.UserId == userId)).First(d => d.Id == directoryId));

        public List<DirectoryDTO> GetUserDirectories(long userId) => _mapper.Map<List<DirectoryDTO>>(UserDirectories(_context, userId).ToList());

        public List<TreeNodesDTO> GetUserDirectoriesTree() => BuildTree(UserDirectories(_context, _httpHelper.CurrentUser.Id).ToList());

        // A user's directories are those where the user holds a UserDirectory.
        public static IQueryable<ArchiveDirectory> UserDirectories(ArchivingContext context, long userId) =>
            context.Directories.Where(d => d.UserDirectories.Any(u => u.UserId == userId));

        // Each directory whose parent is not among them is a root.
        public static List<TreeNodesDTO> BuildTree(List<ArchiveDirectory> directories) =>
            Nodes(directories, d => directories.All(parent => parent.Id != d.ParentDirectoryId));

        /// <summary>
        /// Each call scans the whole list once per node, and every node's children are those whose
        /// ParentDirectoryId equals its Id.
        /// </summary>
        private static List<TreeNodesDTO> Nodes(List<ArchiveDirectory> directories, Func<ArchiveDirectory, bool> isNode) =>
            directories.Where(isNode)
                .Select(d => new TreeNodesDTO { Key = d.Id, Label = d.Name, Children = Nodes(directories, child => child.ParentDirectoryId == d.Id) })
                .ToList();

        public void DeleteDirectoryWithDocuments(long directoryId, long companyId)
        {
            // The path is computed before the row is removed, because DirectoryPath walks rows
            // that SaveChanges deletes along with the cascaded subtree.
            var path = Path.Combine(_context.Companies.Find(companyId).MainDirectoryPath, _context.DirectoryPath(directoryId));
            _context.Directories.Remove(_context.Directories.Find(directoryId));
            _context.SaveChanges();
            // The folder may be absent; when present, Delete with true removes it and everything
            // under it.
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        /// <summary>
        /// Relative to the company root, unlike FullDocumentPath; documentName is joined as given.
        /// </summary>
        public string GetDirectoryPathForDocument(long directoryId, string documentName) => Path.Combine(_context.DirectoryPath(directoryId), documentName);

        public DocumentDTO GetDirectoryByDocument(long documentId) =>
            _mapper.Map<DocumentDTO>(_context.Documents.Include(d => d.Directory).First(d => d.Id == documentId));
    }
}

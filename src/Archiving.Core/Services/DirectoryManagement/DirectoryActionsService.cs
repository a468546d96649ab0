/*
 * Moves and copies archive directories, both their rows and their folders on disk. Every public
 * method is one call to Transfer that chooses move or copy, an optional new name, and whether to
 * overwrite. A first call returns the clashing directory marked AlreadyExists, so a second call
 * can pass a new name or overwrite. A move re-parents one row and moves its folder. A copy builds
 * new rows recursively in CopyTree, grants the current user all directory permissions on each, and
 * copies each document through DocumentActionsService.Copy.
 */
using System.IO;
using System.Linq;
using Archiving.Core.Common.ICommon;
using Archiving.Core.Data;
using Archiving.Core.Data.DirectoryManagement;
using Archiving.Core.DataModels.DTOs.DirectoryManagement;
using Archiving.Core.Services.Document;
using AutoMapper;

namespace Archiving.Core.Services.DirectoryManagement
{
    public class DirectoryActionsService : ServiceBase, IDirectoryActionsService
    {
        private readonly IHttpHelper _httpHelper;
        private readonly IDirectoryService _directoryService;

        public DirectoryActionsService(ArchivingContext context, IMapper mapper, IHttpHelper httpHelper, IDirectoryService directoryService) : base(context, mapper)
        {
            _httpHelper = httpHelper;
            _directoryService = directoryService;
        }

        public DirectoryDTO MoveDirectory(MoveDirectoryDTO dto) => Transfer(dto, false, null, false);

        public DirectoryDTO CopyDirectory(MoveDirectoryDTO dto) => Transfer(dto, true, null, false);

        public DirectoryDTO ConfirmMoveDirectoryByNewName(MoveDirectoryDTO dto) => Transfer(dto, false, dto.NewName, false);

        public DirectoryDTO ConfirmOverideMoveDirectory(MoveDirectoryDTO dto) => Transfer(dto, false, null, true);

        public DirectoryDTO ConfirmCopyDirectoryByNewName(MoveDirectoryDTO dto) => Transfer(dto, true, dto.NewName, false);

        public DirectoryDTO ConfirmOverideCopyDirectory(MoveDirectoryDTO dto) => Transfer(dto, true, null, true);

        // Where the destination already holds the name, nothing changes unless overwrite replaces another directory than the source or one that holds it: the answer is that directory, marked.
        private DirectoryDTO Transfer(MoveDirectoryDTO dto, bool copy, string newName, bool overwrite)
        {
            var directory = _context.Directories.Find(dto.DirectoryId);
            var name = ArchivingContext.EntryName(newName ?? directory.Name);
            // The clash test is per company and parent. A move excludes the directory itself, so
            // moving it to its own parent under its own name is no clash. A copy does not exclude
            // it, so copying it into its own parent under the same name clashes.
            var existing = _context.Directories.FirstOrDefault(d => d.CompanyId == directory.CompanyId
                && d.ParentDirectoryId == dto.DestinationDirectoryId && d.Name == name && (copy || d.Id != directory.Id));
            if (existing != null)
            {
                // Trailing separators keep the prefix test to whole folder names, e.g. /root/A/ is
                // not a prefix of /root/AB/. Overwrite is refused when the clashing directory is
                // the source or one of its ancestors, since deleting it would delete the source.
                if (!overwrite || (_context.FullDirectoryPath(directory.Id) + Path.DirectorySeparatorChar).StartsWith(_context.FullDirectoryPath(existing.Id) + Path.DirectorySeparatorChar))
                {
                    var clash = _mapper.Map<DirectoryDTO>(existing);
                    clash.AlreadyExists = true;
                    return clash;
                }
                // The replaced directory's rows, its subtree through the cascade, and its folder
                // are deleted before the move or copy.
                _directoryService.DeleteDirectoryWithDocuments(existing.Id, existing.CompanyId);
            }
            if (copy)
                return _mapper.Map<DirectoryDTO>(CopyTree(directory, dto.DestinationDirectoryId, name));
            // The old path must be read before ParentDirectoryId and Name change, because the path
            // walk reads the tracked entity that is about to be changed.
            var source = _context.FullDirectoryPath(directory.Id);
            directory.ParentDirectoryId = dto.DestinationDirectoryId;
            directory.Name = name;
            var destination = _context.FullDirectoryPath(directory.Id);
            // The same parent and name give the same path, and Directory.Move refuses identical
            // paths, so the folder is then left alone.
            if (destination != source)
                Directory.Move(source, destination);
            // Subfolders move with the folder, and their rows need no change because their paths
            // derive from their parents.
            _context.SaveChanges();
            return _mapper.Map<DirectoryDTO>(directory);
        }

        // Copies the directory, its documents and files, and its whole subtree as it stood before the copy, which may lie inside it.
        private ArchiveDirectory CopyTree(ArchiveDirectory source, long? parentId, string name, long? topCopyId = null)
        {
            var userId = _httpHelper.CurrentUser.Id;
            // The children are listed before the copy is added. Below the top level, the top copy
            // is excluded: copying A into A/B puts A' under B, and the walk into B must skip A'.
            var children = _context.Directories.Where(d => d.ParentDirectoryId == source.Id && d.Id != topCopyId).ToList();
            // Trashed documents are hidden by the query filter, so they are not copied.
            var documents = _context.Documents.Where(d => d.DirectoryId == source.Id).ToList();
            var copy = new ArchiveDirectory { Name = name, CompanyId = source.CompanyId, ParentDirectoryId = parentId };
            _context.Directories.Add(copy);
            // Saved at once so copy.Id exists for the grant, the folder path and the children's
            // ParentDirectoryId.
            _context.SaveChanges();
            _context.GrantDirectory(userId, copy.Id, DirectoryService.AllPremissions);
            Directory.CreateDirectory(_context.FullDirectoryPath(copy.Id));
            // Each document keeps its name; the file, the row and the Copy transaction are written
            // inside DocumentActionsService.Copy.
            documents.ForEach(document => DocumentActionsService.Copy(_context, document, copy.Id, document.Name, userId));
            // Once set, the top copy's Id is passed down, so every level excludes the same
            // directory.
            children.ForEach(child => CopyTree(child, copy.Id, child.Name, topCopyId ?? copy.Id));
            return copy;
        }
    }
}

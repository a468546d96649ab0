/*
 * Declares the directory-management contracts: reading, creating, updating and deleting
 * directories, moving and copying them, and linking them to schemas.
 */
using System.Collections.Generic;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.DTOs.DirectoryManagement;
using Archiving.Core.DataModels.DTOs.Document;

namespace Archiving.Core.Services.DirectoryManagement
{
    public interface IDirectoryService
    {
        DirectoryDTO CreateDirectory(CreateDirectoryDTO dto);
        DirectoryDTO GetById(long id);
        DirectoryDTO UpdateDirectory(DirectoryDTO dto);
        DirectoryDTO GetDirectoryContents(long directoryId);
        DirectoryDTO GetDirectoryWithDocuments(long directoryId);
        List<UserDTO> GetDirectoryUsers(long directoryId);
        DirectoryDTO GetDirectoryPremissions(long directoryId, long userId);
        List<DirectoryDTO> GetUserDirectories(long userId);
        List<TreeNodesDTO> GetUserDirectoriesTree();
        void DeleteDirectoryWithDocuments(long directoryId, long companyId);
        string GetDirectoryPathForDocument(long directoryId, string documentName);
        DocumentDTO GetDirectoryByDocument(long documentId);
    }

    /// <summary>
    /// Every move or copy call takes a MoveDirectoryDTO and returns a DirectoryDTO. Each action has
    /// two Confirm variants, one by new name and one by override.
    /// </summary>
    public interface IDirectoryActionsService
    {
        DirectoryDTO MoveDirectory(MoveDirectoryDTO dto);
        DirectoryDTO CopyDirectory(MoveDirectoryDTO dto);
        DirectoryDTO ConfirmMoveDirectoryByNewName(MoveDirectoryDTO dto);
        DirectoryDTO ConfirmOverideMoveDirectory(MoveDirectoryDTO dto);
        DirectoryDTO ConfirmCopyDirectoryByNewName(MoveDirectoryDTO dto);
        DirectoryDTO ConfirmOverideCopyDirectory(MoveDirectoryDTO dto);
    }

    /// <summary>
    /// Implemented by DirectorySchemaService, whose GetUserDirectoriesTree returns schemas along
    /// with the tree, unlike the TreeNodesDTO list from the IDirectoryService method of the same
    /// name.
    /// </summary>
    public interface IDirectorySchemaService
    {
        DirectoryTreeWithSchemasDTO GetUserDirectoriesTree();
        List<SchemaDirectoryDTO> GetDirectoriesSchemas();
        bool UpdateSchemaForDirectories(List<DirectorySchemaDTO> directoriesSchemas);
        List<DirectorySchemaDTO> GetSchemasByDirectyId(long directoryId);
    }
}

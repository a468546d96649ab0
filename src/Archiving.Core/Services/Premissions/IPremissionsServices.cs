/*
 * Declares the permission contracts. The directory service lists names, grants to users, groups
 * and subdirectories, and returns a tree with one user's rows; the document service lists names
 * and reads a document's permissions.
 */
using System.Collections.Generic;
using Archiving.Core.DataModels.DTOs.DirectoryManagement;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.DTOs.Premissions;

namespace Archiving.Core.Services.Premissions
{
    public interface IDirectoryPremissionsService
    {
        List<string> GetAllDirectoryPrecmissions();
        bool UpdateDirectoryPremissionsForUser(List<UserDirectoryDTO> userDirectories);
        List<UserDirectoryDTO> UpdateDirectoryPremissionsForGroup(DirectoryGroupPremissionsDTO groupPremissions);
        bool CopyPermissionsToChildren(long directoryId, long selectedUserId);
        DirectoryTreeWithPermissionsDTO GetUserDirectoriesTree(long selectedUserId);
    }

    public interface IDocumentPremissionsService
    {
        List<string> GetAllDocumentPrecmissions();
        DocumentDTO GetDocumentPremissions(long documentId);
    }
}

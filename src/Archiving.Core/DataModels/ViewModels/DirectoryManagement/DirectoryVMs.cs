/*
 * View models at the API edge for directories. They mirror the directory DTOs one to one, and
 * MappingProfile maps most of them from the DTOs, some in both directions.
 */
using System.Collections.Generic;
using Archiving.Core.DataModels.ViewModels.Document;
using Archiving.Core.DataModels.ViewModels.Premissions;

namespace Archiving.Core.DataModels.ViewModels.DirectoryManagement
{
    /// <summary>
    /// Maps both ways with DirectoryDTO, and the child, document and permission lists are converted
    /// element by element.
    /// </summary>
    public class DirectoryVM
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long CompanyId { get; set; }
        public long? ParentDirectoryId { get; set; }
        public DirectoryVM ParentDirectory { get; set; }
        public List<DirectoryVM> ChildDirectories { get; set; }
        public List<DocumentVM> Documents { get; set; }
        public List<UserDirectoryVM> UserDirectories { get; set; }
        public bool AlreadyExists { get; set; }
    }

    /// <summary>
    /// Mapped only from view model to DTO, because it carries request input.
    /// </summary>
    public class CreateDirectoryVM
    {
        public string Name { get; set; }
        public long? ParentDirectoryId { get; set; }
    }

    public class MoveDirectoryVM
    {
        public long DirectoryId { get; set; }
        public long? DestinationDirectoryId { get; set; }
        public string NewName { get; set; }
    }

    /// <summary>
    /// Mapped from TreeNodesDTO, and the Children list is converted recursively at every level.
    /// </summary>
    public class TreeNodesVM
    {
        public long Key { get; set; }
        public string Label { get; set; }
        public List<TreeNodesVM> Children { get; set; }
    }

    public class DirectorySchemaVM
    {
        public long DirectoryId { get; set; }
        public long SchemaId { get; set; }
        public string SchemaName { get; set; }
    }

    public class DirectoryTreeWithSchemasVM
    {
        public List<TreeNodesVM> Tree { get; set; }
        public List<SchemaDirectoryVM> DirectoriesSchemas { get; set; }
    }

    public class DirectoryTreeWithPermissionsVM
    {
        public List<TreeNodesVM> Tree { get; set; }
        public List<UserDirectoryVM> UserDirectories { get; set; }
    }
}

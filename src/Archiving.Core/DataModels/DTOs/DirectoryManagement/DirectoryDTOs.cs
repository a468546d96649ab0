/*
 * Directory carriers for the service layer: a recursive directory record, create and move
 * requests, tree nodes for display, and bundles that pair a tree with either schema assignments or
 * per-user permissions. Mapping fills the nested lists element by element from the entity
 * collections.
 */
using System.Collections.Generic;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.DTOs.Premissions;

namespace Archiving.Core.DataModels.DTOs.DirectoryManagement
{
    public class DirectoryDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long CompanyId { get; set; }
        /// <summary>
        /// Null means the directory has no parent.
        /// </summary>
        public long? ParentDirectoryId { get; set; }
        public DirectoryDTO ParentDirectory { get; set; }
        public List<DirectoryDTO> ChildDirectories { get; set; }
        public List<DocumentDTO> Documents { get; set; }
        /// <summary>
        /// Each entry's permission string from the entity is split into a list by the string
        /// converter in MappingProfile.
        /// </summary>
        public List<UserDirectoryDTO> UserDirectories { get; set; }
        public bool AlreadyExists { get; set; }
    }

    public class CreateDirectoryDTO
    {
        public string Name { get; set; }
        public long? ParentDirectoryId { get; set; }
    }

    public class MoveDirectoryDTO
    {
        public long DirectoryId { get; set; }
        /// <summary>
        /// Nullable, unlike MoveDocumentDTO's destination, so a directory move may name no
        /// destination.
        /// </summary>
        public long? DestinationDirectoryId { get; set; }
        public string NewName { get; set; }
    }

    /// <summary>
    /// A recursive node: Children holds nodes of the same type, so the nesting depth follows the
    /// directory depth.
    /// </summary>
    public class TreeNodesDTO
    {
        public long Key { get; set; }
        public string Label { get; set; }
        public List<TreeNodesDTO> Children { get; set; }
    }

    public class DirectorySchemaDTO
    {
        public long DirectoryId { get; set; }
        public long SchemaId { get; set; }
        public string SchemaName { get; set; }
    }

    public class DirectoryTreeWithSchemasDTO
    {
        public List<TreeNodesDTO> Tree { get; set; }
        public List<SchemaDirectoryDTO> DirectoriesSchemas { get; set; }
    }

    public class DirectoryTreeWithPermissionsDTO
    {
        public List<TreeNodesDTO> Tree { get; set; }
        public List<UserDirectoryDTO> UserDirectories { get; set; }
    }
}

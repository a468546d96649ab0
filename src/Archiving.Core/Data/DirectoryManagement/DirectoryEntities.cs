/*
 * Models the directory tree. Each ArchiveDirectory points to its parent through a nullable id,
 * with null meaning it has no parent, and it holds its child directories, its documents, its
 * per-user permission rows and its DirectorySchema rows. DirectorySchema is the join row that
 * pairs one directory with one schema.
 */
using System.Collections.Generic;
using Archiving.Core.Data.Document;
using Archiving.Core.Data.Premissions;

namespace Archiving.Core.Data.DirectoryManagement
{
    public class ArchiveDirectory : BaseEntity
    {
        public string Name { get; set; }
        public long CompanyId { get; set; }
        public long? ParentDirectoryId { get; set; }
        public ArchiveDirectory ParentDirectory { get; set; }
        public ICollection<ArchiveDirectory> ChildDirectories { get; set; }
        public ICollection<DocumentInfo> Documents { get; set; }
        public ICollection<UserDirectory> UserDirectories { get; set; }
        public ICollection<DirectorySchema> DirectorySchemas { get; set; }
    }

    public class DirectorySchema : BaseEntity
    {
        public long DirectoryId { get; set; }
        public ArchiveDirectory Directory { get; set; }
        public long SchemaId { get; set; }
        public Schema Schema { get; set; }
    }
}

/*
 * Document carriers: the document record with metadata and per-user permissions, move and remove
 * requests, schemas and categories, schemas grouped per directory, metadata entries and known
 * extensions. DocumentDTO leaves out the entity's CompanyId, IsDeleted and Schema, so those values
 * are lost when a DocumentInfo is mapped into it.
 */
using System;
using System.Collections.Generic;
using Archiving.Core.DataModels.DTOs.DirectoryManagement;
using Archiving.Core.DataModels.DTOs.Premissions;

namespace Archiving.Core.DataModels.DTOs.Document
{
    public class DocumentDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public long Size { get; set; }
        public string AcquisitionType { get; set; }
        public DateTime CreatedDate { get; set; }
        public long DirectoryId { get; set; }
        public DirectoryDTO Directory { get; set; }
        public long? SchemaId { get; set; }
        public bool AlreadyExists { get; set; }
        public List<MetaDataDTO> MetaData { get; set; }
        public List<UserDocumentDTO> UserDocuments { get; set; }
    }

    public class MoveDocumentDTO
    {
        public long DocumentId { get; set; }
        /// <summary>
        /// Not nullable, so a document move always names a destination directory, even when the id
        /// is zero.
        /// </summary>
        public long DestinationDirectoryId { get; set; }
        public string NewName { get; set; }
    }

    public class RemoveDocumentDTO
    {
        public long DocumentId { get; set; }
    }

    public class SchemaDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long CompanyId { get; set; }
        public long SchemaCategoryId { get; set; }
        public string Form { get; set; }
    }

    public class SchemaCategoryDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Groups the schemas that belong to one directory, keeping the directory name next to its id.
    /// </summary>
    public class SchemaDirectoryDTO
    {
        public long DirectoryId { get; set; }
        public string DirectoryName { get; set; }
        public List<SchemaDTO> Schemas { get; set; }
    }

    public class MetaDataDTO
    {
        public long Id { get; set; }
        public long DocumentId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public bool IsHotKey { get; set; }
    }

    public class DocumentExtensionDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}

/*
 * View models at the API edge for documents: the document with metadata and permissions, move and
 * remove requests, full and reduced schema views, categories, schemas grouped per directory,
 * metadata and extensions. Most are mapped from the matching DTO, and DocumentVM can also be
 * mapped straight from the DocumentInfo entity.
 */
using System;
using System.Collections.Generic;
using Archiving.Core.DataModels.ViewModels.DirectoryManagement;
using Archiving.Core.DataModels.ViewModels.Premissions;

namespace Archiving.Core.DataModels.ViewModels.Document
{
    /// <summary>
    /// Can come from DocumentDTO, in both directions, or straight from DocumentInfo; search results
    /// use the direct route.
    /// </summary>
    public class DocumentVM
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public long Size { get; set; }
        public string AcquisitionType { get; set; }
        public DateTime CreatedDate { get; set; }
        public long DirectoryId { get; set; }
        public DirectoryVM Directory { get; set; }
        public long? SchemaId { get; set; }
        public bool AlreadyExists { get; set; }
        public List<MetaDataVM> MetaData { get; set; }
        public List<UserDocumentVM> UserDocuments { get; set; }
    }

    public class MoveDocumentVM
    {
        public long DocumentId { get; set; }
        public long DestinationDirectoryId { get; set; }
        public string NewName { get; set; }
    }

    public class RemoveDocumentVM
    {
        public long DocumentId { get; set; }
    }

    /// <summary>
    /// Besides SchemaDTO, a UserSchemaDTO also maps here by converting its nested Schema, so a list
    /// of a user's schema links becomes a list of schemas.
    /// </summary>
    public class SchemaVM
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long CompanyId { get; set; }
        public long SchemaCategoryId { get; set; }
        public string Form { get; set; }
    }

    /// <summary>
    /// Reduced schema view: mapping from SchemaDTO copies only Id and Name and drops CompanyId,
    /// SchemaCategoryId and Form.
    /// </summary>
    public class SchemaInfoVM
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    public class SchemaCategoryVM
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Bundles all categories with the schema list in one object, so a single response can carry
    /// both.
    /// </summary>
    public class SchemasAndCategoriesVM
    {
        public List<SchemaCategoryVM> Categories { get; set; }
        public List<SchemaVM> Schemas { get; set; }
    }

    public class SchemaDirectoryVM
    {
        public long DirectoryId { get; set; }
        public string DirectoryName { get; set; }
        public List<SchemaVM> Schemas { get; set; }
    }

    public class MetaDataVM
    {
        public long Id { get; set; }
        public long DocumentId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public bool IsHotKey { get; set; }
    }

    public class DocumentExtensionVM
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}

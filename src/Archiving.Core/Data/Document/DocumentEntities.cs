/*
 * Defines the document side of the model. A document record holds its file facts, its owning
 * directory, an optional schema and name/value metadata. The file also defines schemas with their
 * categories, a table of known extensions, and a transaction row that records which user did which
 * action to which document. Documents, schemas and transactions each carry a CompanyId number.
 */
using System;
using System.Collections.Generic;
using Archiving.Core.Data.Account;
using Archiving.Core.Data.DirectoryManagement;
using Archiving.Core.Data.Premissions;
using Archiving.Shared.Enums;

namespace Archiving.Core.Data.Document
{
    public class DocumentInfo : BaseEntity
    {
        public string Name { get; set; }
        public string Extension { get; set; }
        public long Size { get; set; }
        public string AcquisitionType { get; set; }
        public DateTime CreatedDate { get; set; }
        public long CompanyId { get; set; }
        public long DirectoryId { get; set; }
        public ArchiveDirectory Directory { get; set; }
        /// <summary>
        /// Nullable, so a document can exist with no schema attached.
        /// </summary>
        public long? SchemaId { get; set; }
        public Schema Schema { get; set; }
        public bool IsDeleted { get; set; }
        public ICollection<MetaData> MetaData { get; set; }
        public ICollection<UserDocument> UserDocuments { get; set; }
    }

    public class Schema : BaseEntity
    {
        public string Name { get; set; }
        public long CompanyId { get; set; }
        public long SchemaCategoryId { get; set; }
        public SchemaCategory SchemaCategory { get; set; }
        public string Form { get; set; }
    }

    public class SchemaCategory : BaseEntity
    {
        public string Name { get; set; }
    }

    public class MetaData : BaseEntity
    {
        public long DocumentId { get; set; }
        public DocumentInfo Document { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public bool IsHotKey { get; set; }
    }

    public class DocumentExtension : BaseEntity
    {
        public string Name { get; set; }
    }

    public class Transaction : BaseEntity
    {
        public long UserId { get; set; }
        public User User { get; set; }
        public long CompanyId { get; set; }
        public long DocumentId { get; set; }
        /// <summary>
        /// DocumentId has no navigation property here, and the name is stored beside it, so a
        /// transaction row shows a document name without any join to DocumentInfo.
        /// </summary>
        public string DocumentName { get; set; }
        public TransactionActions Action { get; set; }
        public DateTime Date { get; set; }
    }
}

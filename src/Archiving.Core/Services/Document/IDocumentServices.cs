/*
 * Declares the contracts for schema categories, schemas, document extensions, metadata, documents
 * and document actions. Where a service in this document inherits CrudService, its inherited
 * members meet the matching Add, GetAll, Update, Get and Delete declarations.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archiving.Core.Data.Document;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.Models;
using Microsoft.AspNetCore.Http;

namespace Archiving.Core.Services.Document
{
    /// <summary>
    /// SchemaCategoryService meets this with CrudService members, overriding Delete to refuse
    /// categories that a schema still uses.
    /// </summary>
    public interface ISchemaCategoryService
    {
        SchemaCategoryDTO Add(SchemaCategoryDTO dto);
        IEnumerable<SchemaCategoryDTO> GetAll();
        SchemaCategoryDTO Update(SchemaCategoryDTO dto);
        SchemaCategoryDTO Delete(long id);
    }

    public interface ISchemaService
    {
        SchemaDTO Add(SchemaDTO dto);
        SchemaDTO Update(SchemaDTO dto);
        /// <summary>
        /// SchemaService adds UpdateAndAdd and GetAllSchemas to its inherited members.
        /// </summary>
        SchemaDTO UpdateAndAdd(SchemaDTO dto);
        SchemaDTO Get(long id);
        List<SchemaDTO> GetAllSchemas();
    }

    public interface IDocumentExtensionService
    {
        DocumentExtensionDTO Add(DocumentExtensionDTO dto);
        IEnumerable<DocumentExtensionDTO> GetAll();
        DocumentExtensionDTO Update(DocumentExtensionDTO dto);
        DocumentExtensionDTO Delete(long id);
    }

    /// <summary>
    /// Add comes from CrudService; the two reads are MetaDataService's own.
    /// </summary>
    public interface IMetaDataService
    {
        MetaDataDTO Add(MetaDataDTO dto);
        IEnumerable<MetaDataDTO> GetDocumentMetadata(long documentId);
        IEnumerable<MetaDataDTO> GetDocumentMetadataHotKey(long documentId);
    }

    public interface IDocumentService
    {
        /// <summary>
        /// Upload and update are asynchronous; upload takes the form files together with an
        /// acquisition type and a location string.
        /// </summary>
        Task<List<DocumentDTO>> UploadDocuments(string acquisitionType, string location, IFormFileCollection files);
        Task<DocumentDTO> UpdateDocument(DocumentDTO documentDTO);
        IEnumerable<DocumentInfo> GetUserDocumentList();
        DocumentDTO GetById(long id);
        List<UserDTO> GetDocumentUsers(long documentId);
        List<DocumentDTO> GetDocumentByName(string documentName, long userId);
        DocumentDTO DeleteDocument(long documentId);
    }

    public interface IDocumentActionsService
    {
        DocumentDTO MoveDocument(MoveDocumentDTO dto);
        DocumentDTO CopyDocument(MoveDocumentDTO dto);
        DocumentDTO ConfirmMoveDocumentByNewName(MoveDocumentDTO dto);
        DocumentDTO ConfirmOverrideMoveDocument(MoveDocumentDTO dto);
        DocumentDTO ConfirmCopyDocumentByNewName(MoveDocumentDTO dto);
        DocumentDTO ConfirmOverrideCopyDocument(MoveDocumentDTO dto);
        DocumentDTO SendDocumentToTrash(RemoveDocumentDTO dto);
        /// <summary>
        /// Download returns a StreamModel for one file, and DownloadMultiFiles returns one byte
        /// array for several ids.
        /// </summary>
        Task<StreamModel> Download(long fileId);
        Task<byte[]> DownloadMultiFiles(long[] filesId);
    }
}

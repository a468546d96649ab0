/*
 * Stores document extensions using only the inherited CrudService members, which cover every
 * method IDocumentExtensionService declares.
 */
using Archiving.Core.Data;
using Archiving.Core.Data.Document;
using Archiving.Core.DataModels.DTOs.Document;
using AutoMapper;

namespace Archiving.Core.Services.Document
{
    public class DocumentExtensionService : CrudService<DocumentExtension, DocumentExtensionDTO>, IDocumentExtensionService
    {
        public DocumentExtensionService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }
    }
}

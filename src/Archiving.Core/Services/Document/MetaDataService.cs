/*
 * Stores document metadata through CrudService and adds reads of one document's metadata.
 */
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Data;
using Archiving.Core.Data.Document;
using Archiving.Core.DataModels.DTOs.Document;
using AutoMapper;

namespace Archiving.Core.Services.Document
{
    public class MetaDataService : CrudService<MetaData, MetaDataDTO>, IMetaDataService
    {
        public MetaDataService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        public IEnumerable<MetaDataDTO> GetDocumentMetadata(long documentId) =>
            _mapper.Map<List<MetaDataDTO>>(_context.MetaData.Where(m => m.DocumentId == documentId).ToList());

        /// <summary>
        /// Loads all of the document's metadata, then keeps the hot-key entries in memory, so this
        /// filter runs after the query rather than in the database.
        /// </summary>
        public IEnumerable<MetaDataDTO> GetDocumentMetadataHotKey(long documentId) => GetDocumentMetadata(documentId).Where(m => m.IsHotKey);
    }
}

/*
 * Searches documents with ExpressionBuilder, using either settings passed in or settings saved as
 * JSON on a stored query; both paths go through Search.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Archiving.Core.Data;
using Archiving.Core.Data.Document;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.DTOs.Search;
using Archiving.Core.DataModels.SharedModels;
using AutoMapper;

namespace Archiving.Core.Services.Search
{
    public class DocumentAdvancedSearchService : ServiceBase, IDocumentAdvancedSearchService
    {
        public DocumentAdvancedSearchService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        public IEnumerable<DocumentDTO> GetAdvancedSearchResult(ICollection<SearchSetting> searchSettings) =>
            _mapper.Map<List<DocumentDTO>>(Search(searchSettings));

        /// <summary>
        /// An empty settings list builds a filter that is always true, so every document is
        /// returned.
        /// </summary>
        private List<DocumentInfo> Search(IEnumerable<SearchSetting> searchSettings) =>
            _context.Documents.Where(ExpressionBuilder.Build<DocumentInfo>(searchSettings)).ToList();

        // Runs a saved query: its name and the documents that its settings find.
        public DocumentQueryDataDTO<DocumentInfo> GetDocumentsForQuery(long queryId)
        {
            var query = _context.Queries.Find(queryId);
            // Web defaults read camelCase property names without regard to case, so settings saved
            // in that form bind to SearchSetting.
            var searchSettings = JsonSerializer.Deserialize<List<SearchSetting>>(query.Settings, new JsonSerializerOptions(JsonSerializerDefaults.Web));
            return new DocumentQueryDataDTO<DocumentInfo> { Name = query.Name, Documents = Search(searchSettings) };
        }
    }
}

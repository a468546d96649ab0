/*
 * Declares the two document search contracts: one returns documents matching a collection of
 * simple criteria, the other matches search settings or returns document data for a given query
 * id.
 */
using System.Collections.Generic;
using Archiving.Core.Data.Document;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.DTOs.Search;
using Archiving.Core.DataModels.SharedModels;

namespace Archiving.Core.Services.Search
{
    public interface IDocumentSimpleSearchService
    {
        IEnumerable<DocumentDTO> GetBySimpleSearch(ICollection<DocumentSimpleSearchDTO> criteria);
    }

    public interface IDocumentAdvancedSearchService
    {
        IEnumerable<DocumentDTO> GetAdvancedSearchResult(ICollection<SearchSetting> searchSettings);
        DocumentQueryDataDTO<DocumentInfo> GetDocumentsForQuery(long queryId);
    }
}

/*
 * Finds documents by metadata name and text, narrowing the query once for each criterion.
 */
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Data;
using Archiving.Core.Data.Document;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.DTOs.Search;
using AutoMapper;

namespace Archiving.Core.Services.Search
{
    public class DocumentSimpleSearchService : ServiceBase, IDocumentSimpleSearchService
    {
        public DocumentSimpleSearchService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        // For every criterion, the document carries metadata of that name whose value holds the text.
        public IEnumerable<DocumentDTO> GetBySimpleSearch(ICollection<DocumentSimpleSearchDTO> criteria)
        {
            IQueryable<DocumentInfo> documents = _context.Documents;
            foreach (var criterion in criteria)
                documents = documents.Where(d => d.MetaData.Any(m => m.Name == criterion.Name && m.Value.Contains(criterion.Value)));
            return _mapper.Map<List<DocumentDTO>>(documents.ToList());
        }
    }
}

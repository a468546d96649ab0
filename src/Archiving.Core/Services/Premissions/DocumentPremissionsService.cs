/*
 * Lists document permission names from the DocumentPremissions enum and returns a document with
 * its user permission rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Data;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Shared.Enums;
using AutoMapper;
using Microsoft.EntityFrameworkCore;

namespace Archiving.Core.Services.Premissions
{
    public class DocumentPremissionsService : ServiceBase, IDocumentPremissionsService
    {
        public DocumentPremissionsService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        public List<string> GetAllDocumentPrecmissions() => Enum.GetNames<DocumentPremissions>().ToList();

        public DocumentDTO GetDocumentPremissions(long documentId) =>
            _mapper.Map<DocumentDTO>(_context.Documents.Include(d => d.UserDocuments).First(d => d.Id == documentId));
    }
}

/*
 * Stores schemas through CrudService, plus an upsert and a list read.
 */
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Data;
using Archiving.Core.Data.Document;
using Archiving.Core.DataModels.DTOs.Document;
using AutoMapper;

namespace Archiving.Core.Services.Document
{
    public class SchemaService : CrudService<Schema, SchemaDTO>, ISchemaService
    {
        public SchemaService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        /// <summary>
        /// Chooses by whether a row with the DTO's Id exists: a matching Id updates, and any other
        /// Id adds.
        /// </summary>
        public SchemaDTO UpdateAndAdd(SchemaDTO dto) => _context.Schemas.Any(s => s.Id == dto.Id) ? Update(dto) : Add(dto);

        public List<SchemaDTO> GetAllSchemas() => GetAll().ToList();
    }
}

/*
 * Stores schema categories through CrudService, refusing deletion while any schema refers to the
 * category.
 */
using System;
using System.Linq;
using Archiving.Core.Data;
using Archiving.Core.Data.Document;
using Archiving.Core.DataModels.DTOs.Document;
using AutoMapper;

namespace Archiving.Core.Services.Document
{
    public class SchemaCategoryService : CrudService<SchemaCategory, SchemaCategoryDTO>, ISchemaCategoryService
    {
        public SchemaCategoryService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        public override SchemaCategoryDTO Delete(long id)
        {
            // Checked before base.Delete, so a category still in use throws
            // InvalidOperationException and nothing is removed.
            if (_context.Schemas.Any(s => s.SchemaCategoryId == id))
                throw new InvalidOperationException("The category is used by a schema and cannot be deleted");
            return base.Delete(id);
        }
    }
}

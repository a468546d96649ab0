/*
 * Links directories to schemas. Reads go through LoadWithSchemas, which loads directories with
 * their link rows and schemas in one query; SchemaDirectories then turns each directory into its
 * id, name and schema list. The tree variant hands the same loaded list to
 * DirectoryService.BuildTree, so the tree and the schema lists agree. Writes replace the link rows
 * for the directories named.
 */
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Common.ICommon;
using Archiving.Core.Data;
using Archiving.Core.Data.DirectoryManagement;
using Archiving.Core.DataModels.DTOs.DirectoryManagement;
using Archiving.Core.DataModels.DTOs.Document;
using AutoMapper;
using Microsoft.EntityFrameworkCore;

namespace Archiving.Core.Services.DirectoryManagement
{
    public class DirectorySchemaService : ServiceBase, IDirectorySchemaService
    {
        private readonly IHttpHelper _httpHelper;

        public DirectorySchemaService(ArchivingContext context, IMapper mapper, IHttpHelper httpHelper) : base(context, mapper)
        {
            _httpHelper = httpHelper;
        }

        public DirectoryTreeWithSchemasDTO GetUserDirectoriesTree()
        {
            var directories = LoadWithSchemas(DirectoryService.UserDirectories(_context, _httpHelper.CurrentUser.Id));
            return new DirectoryTreeWithSchemasDTO
            {
                Tree = DirectoryService.BuildTree(directories),
                DirectoriesSchemas = SchemaDirectories(directories)
            };
        }

        public List<SchemaDirectoryDTO> GetDirectoriesSchemas() =>
            SchemaDirectories(LoadWithSchemas(_context.Directories.Where(d => d.CompanyId == _httpHelper.CurrentUser.CompanyId)));

        private static List<ArchiveDirectory> LoadWithSchemas(IQueryable<ArchiveDirectory> directories) =>
            directories.Include(d => d.DirectorySchemas).ThenInclude(s => s.Schema).ToList();

        private List<SchemaDirectoryDTO> SchemaDirectories(List<ArchiveDirectory> directories) =>
            directories.Select(d => new SchemaDirectoryDTO
            {
                DirectoryId = d.Id,
                DirectoryName = d.Name,
                Schemas = _mapper.Map<List<SchemaDTO>>(d.DirectorySchemas.Select(s => s.Schema))
            })
            .ToList();

        // Each directory named gets exactly the schemas given for it.
        public bool UpdateSchemaForDirectories(List<DirectorySchemaDTO> directoriesSchemas)
        {
            // Each input is one directory and schema pair. For pairs (1,A), (1,B) and (2,C), the
            // ids are 1 and 2: all their old links are removed and three new ones are added in one
            // save. Directories not named keep their links, and the result is always true.
            var directoryIds = directoriesSchemas.Select(d => d.DirectoryId).Distinct().ToList();
            _context.DirectorySchemas.RemoveRange(_context.DirectorySchemas.Where(d => directoryIds.Contains(d.DirectoryId)));
            _context.DirectorySchemas.AddRange(directoriesSchemas.Select(d => new DirectorySchema { DirectoryId = d.DirectoryId, SchemaId = d.SchemaId }));
            _context.SaveChanges();
            return true;
        }

        public List<DirectorySchemaDTO> GetSchemasByDirectyId(long directoryId) =>
            _mapper.Map<List<DirectorySchemaDTO>>(_context.DirectorySchemas.Include(d => d.Schema).Where(d => d.DirectoryId == directoryId).ToList());
    }
}

/*
 * Links directories to schemas. The controller returns the user's directory tree together with its
 * schemas, lists directory-schema pairs, looks up the schemas of one directory, and saves schema
 * changes for a batch of directories. Each action wraps one IDirectorySchemaService call with an
 * AutoMapper conversion between DTOs and view models. Only GetSchemasByDirectyId wraps its result
 * in BaseResponse; the other actions return the mapped object directly, and no action catches
 * exceptions.
 */
using System.Collections.Generic;
using Archiving.Core.DataModels.DTOs.DirectoryManagement;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.DirectoryManagement;
using Archiving.Core.Services.DirectoryManagement;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;

namespace Archiving.Presentation.APIs.Controllers.DirectoryManagement
{
    [Route("api/[controller]")]
    [ApiController]
    public class DirectorySchemaController : ControllerBase
    {
        IDirectorySchemaService _directorySchemaService;
        private readonly IMapper _mapper;

        public DirectorySchemaController(IDirectorySchemaService directorySchemaService, IMapper mapper)
        {
            _directorySchemaService = directorySchemaService;
            _mapper = mapper;
        }


        [HttpGet]
        [Route("GetUserDirectoriesTree")]
        public ActionResult<DirectoryTreeWithSchemasVM> GetUserDirectoryTree()
        {

            // No user id is supplied, so the service decides whose tree to build.
            DirectoryTreeWithSchemasDTO directoryTreeWithSchemasDTO = _directorySchemaService.GetUserDirectoriesTree();

            DirectoryTreeWithSchemasVM mappedDirectoryTreeWithSchemasDTO = _mapper.Map<DirectoryTreeWithSchemasVM>(directoryTreeWithSchemasDTO);

            return Ok(mappedDirectoryTreeWithSchemasDTO);
        }

        [HttpGet]
        [Route("GetDirectoriesSchemas")]
        public ActionResult<List<Core.DataModels.ViewModels.Document.SchemaDirectoryVM>> GetDirectoriesSchemas()
        {
            var directoriesSchemas = _directorySchemaService.GetDirectoriesSchemas();

            // The target is SchemaDirectoryVM from the Document view-model namespace, so the
            // AutoMapper configuration needs a map from the service's item type to it. Without
            // that map, this call throws.
            var mappedDirectoriesSchemas = _mapper.Map<List<Core.DataModels.ViewModels.Document.SchemaDirectoryVM>>(directoriesSchemas);

            return Ok(mappedDirectoriesSchemas);


        }

        [Route("UpdateSchemaForChangedDirectories")]
        [HttpPost]
        public ActionResult<bool> UpdateSchemaForChangedDirectories([FromBody] List<DirectorySchemaVM> changedDirectories)
        {
            // The whole list of changed directories is read from the request body and mapped to
            // DTOs in one call before the service sees any of it.
            var mappedDirectoriesSchemas = _mapper.Map<List<DirectorySchemaDTO>>(changedDirectories);
            var result = _directorySchemaService.UpdateSchemaForDirectories(mappedDirectoriesSchemas);
            // The service's bool result is returned with 200 whether it is true or false, so
            // callers must check the value itself.
            return Ok(result);


        }

        [HttpGet]
        [Route("GetSchemasByDirectyId")]
        public ActionResult<BaseResponse<List<DirectorySchemaVM>>> GetSchemasByDirectyId(long DirectyId)
        {
            List<DirectorySchemaDTO> directorySchemas = _directorySchemaService.GetSchemasByDirectyId(DirectyId);

            // An empty list from the service maps to an empty list, so a directory with no schemas
            // still gets a 200 with an empty BaseResponse payload.
            List<DirectorySchemaVM> mappedDirectorySchemas = _mapper.Map<List<DirectorySchemaVM>>(directorySchemas);

            return Ok(new BaseResponse<List<DirectorySchemaVM>>(mappedDirectorySchemas));


        }
    }

}

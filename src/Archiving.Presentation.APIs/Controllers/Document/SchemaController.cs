/*
 * Exposes HTTP endpoints under api/Schema that create, update, read and list schemas and schema
 * categories. Each action maps the incoming view model to a DTO with AutoMapper and passes it to a
 * service. It then maps the DTO the service returns back to a view model and wraps it in a
 * BaseResponse. Only creation stamps the current user's company id before mapping. The update
 * actions forward the client's model unchanged.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using AutoMapper;
using Archiving.Core.DataModels.ViewModels.Document;
using Archiving.Core.Services.Document;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.Services.Account;
using Archiving.Core.Common.ICommon;
using Archiving.Presentation.APIs.Filters;

namespace Archiving.Presentation.APIs.Controllers.Document
{
    /// <summary>
    /// The [controller] token resolves to "Schema", so for example the create action is reached at
    /// api/Schema/CreateSchema.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("CorsPolicy")]
    public class SchemaController : ControllerBase
    {
        private ISchemaService _schemaService;
        private readonly IMapper _mapper;
        private IUserSchemaService _userSchemaService;
        private ISchemaCategoryService _schemaCategoryService;
        private IHttpHelper _httpHelper;
        public SchemaController(ISchemaService schemaService, IUserSchemaService userSchemaService, IMapper mapper,

        ISchemaCategoryService schemaCategoryService, IHttpHelper httpHelper)
        {
            _schemaService = schemaService;
            _userSchemaService = userSchemaService;
            _schemaCategoryService = schemaCategoryService;
            _mapper = mapper;
            _httpHelper = httpHelper;
        }

        [HttpPost]
        [Route("CreateSchema")]
        [AuthorizeFilter("Add")]
        public ActionResult<BaseResponse<SchemaVM>> AddSchemaForm([FromBody]SchemaVM schemaVm)
        {
           

            // Overwrites any CompanyId sent in the body with the signed-in user's, so the new
            // schema is tied to the caller's company whatever the client posted.
            schemaVm.CompanyId = _httpHelper.CurrentUser.CompanyId;

            var schemaDTO = _mapper.Map<SchemaDTO>(schemaVm);
            // The DTO returned by Add replaces the mapped input, so the response reflects what the
            // service produced rather than what the client sent.
            schemaDTO = _schemaService.Add(schemaDTO);
            schemaVm = _mapper.Map<SchemaVM>(schemaDTO);

            var result = new BaseResponse<SchemaVM>(schemaVm);
            return Ok(result);
        }

        [HttpPost]
        [Route("UpdateAndAddSchema")]
        [AuthorizeFilter("Edit")]
        public BaseResponse<SchemaVM> UpdateAndAddSchema(SchemaVM schemaVM)
        {
            var schemaDTO = _mapper.Map<SchemaDTO>(schemaVM);
            // CompanyId is not reset here, so the value in the posted model is passed straight to
            // UpdateAndAdd.
            schemaDTO = _schemaService.UpdateAndAdd(schemaDTO);
            schemaVM = _mapper.Map<SchemaVM>(schemaDTO);
            var result = new BaseResponse<SchemaVM>(schemaVM);
            return result;
        }

        [HttpPost]
        [Route("UpdateSchema")]
        [AuthorizeFilter("Edit")]
        public BaseResponse<SchemaVM> UpdateSchema(SchemaVM schemaVM)
        {
            var schemaDTO = _mapper.Map<SchemaDTO>(schemaVM);
            // As with creation, the response is built from the DTO that Update returns rather than
            // from the request model.
            schemaDTO = _schemaService.Update(schemaDTO);
            schemaVM = _mapper.Map<SchemaVM>(schemaDTO);

            var result = new BaseResponse<SchemaVM>(schemaVM);
            return result;
        }

        [HttpGet]
        [Route("GetSchema")]
        public ActionResult<BaseResponse<SchemaVM>> GetSchemaForm(long id)
        {
            // The id is a simple type, so [ApiController] binds it from the query string, for
            // example api/Schema/GetSchema?id=5.
            var schemaDTO = _schemaService.Get(id);
            var schemaVM = _mapper.Map<SchemaVM>(schemaDTO);
            var result = new BaseResponse<SchemaVM>(schemaVM);
            return Ok(result);
        }

        [HttpGet]
        [Route("GetUserSchemas")]

        public ActionResult<BaseResponse<List<SchemaVM>>> GetUserSchemas()
        {
            var schemaDTOs = _userSchemaService.GetUserSchemas();
            var schemaVMs = _mapper.Map<List<SchemaVM>>(schemaDTOs);

            var result = new BaseResponse<List<SchemaVM>>(schemaVMs);
            return Ok(result);

        }

        [HttpGet]
        [AuthorizeFilter("View")]
        [Route("GetuserSchemasWithCategories")]
        public ActionResult<BaseResponse<SchemasAndCategoriesVM>> GetAllSchemasWithCategories()
        {

            // Uses GetAllUserSchemas, whereas GetUserSchemas above calls GetUserSchemas on the
            // same service.
            var schemaDTOs = _userSchemaService.GetAllUserSchemas();
            var schemaVMs = _mapper.Map<List<SchemaVM>>(schemaDTOs);
            var schemaCategoryDTOs = _schemaCategoryService.GetAll();
            var schemaCategoryVMs = _mapper.Map<List<SchemaCategoryVM>>(schemaCategoryDTOs);
            // Both lists go into one SchemasAndCategoriesVM, so the client receives schemas and
            // categories in a single response.
            var schemasAndCategories = new SchemasAndCategoriesVM()
            {
                Categories = schemaCategoryVMs,
                Schemas = schemaVMs
            };
            var result = new BaseResponse<SchemasAndCategoriesVM>(schemasAndCategories);
            return Ok(result);

        }


        [HttpGet]
        [Route("GetAllSchemas")]
        public ActionResult<BaseResponse<List<SchemaInfoVM>>> GetAllSchemas()
        {

            var schemaDTOs = _schemaService.GetAllSchemas();
            // Maps to SchemaInfoVM instead of SchemaVM, so this listing uses a different view
            // shape from the other actions.
            var schemaVMs = _mapper.Map<List<SchemaInfoVM>>(schemaDTOs);

            var result = new BaseResponse<List<SchemaInfoVM>>(schemaVMs);
            return Ok(result);

        }

    }
}

/*
 * Provides create, list, update and delete for schema categories under api/SchemaCategory, each
 * action carrying AuthorizeFilter with a matching operation name (Add, View, Edit, Delete). Create
 * and update round-trip through AutoMapper: view model to DTO, through ISchemaCategoryService,
 * then the returned DTO back to the view model, wrapped in BaseResponse. Delete is the only action
 * that catches exceptions, turning them into a BaseResponse that carries the error message.
 */
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Document;
using Archiving.Core.Services.Document;
using AutoMapper;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;
using Archiving.Presentation.APIs.Filters;

namespace Archiving.Presentation.APIs.Controllers.SchemaCategory
{
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("CorsPolicy")]
    public class SchemaCategoryController : ControllerBase
    {
        private ISchemaCategoryService _SchemaCategoryService;
        private readonly IMapper _mapper;

        public SchemaCategoryController(ISchemaCategoryService SchemaCategoryService, IMapper mapper)
        {
            _SchemaCategoryService = SchemaCategoryService;
            _mapper = mapper;
        }

        [HttpPost]
        [Route("CreateSchemaCategory")]
        [AuthorizeFilter("Add")]
        public ActionResult<BaseResponse<SchemaCategoryVM>> CreateSchemaCategory(SchemaCategoryVM SchemaCategoryVM)
        {
            SchemaCategoryDTO SchemaCategoryDTO = _mapper.Map<SchemaCategoryDTO>(SchemaCategoryVM);
            // Reassigning from Add means the response reflects the DTO the service returns rather
            // than the values that were posted.
            SchemaCategoryDTO = _SchemaCategoryService.Add(SchemaCategoryDTO);
            SchemaCategoryVM = _mapper.Map<SchemaCategoryVM>(SchemaCategoryDTO);
            BaseResponse<SchemaCategoryVM> result = new BaseResponse<SchemaCategoryVM>(SchemaCategoryVM);

            return Ok(result);
        }

        [HttpGet]
        [Route("getAllSchemaCategories")]
        [AuthorizeFilter("View")]
        public ActionResult<BaseResponse<IEnumerable<SchemaCategoryVM>>> getAllSchemaCategories()
        {
            IEnumerable<SchemaCategoryDTO> SchemaCategoryDTOs = _SchemaCategoryService.GetAll();
            IEnumerable<SchemaCategoryVM> SchemaCategoryVMs = _mapper.Map<IEnumerable<SchemaCategoryVM>>(SchemaCategoryDTOs);
            BaseResponse<IEnumerable<SchemaCategoryVM>> result = new BaseResponse<IEnumerable<SchemaCategoryVM>>(SchemaCategoryVMs);
            return Ok(result);
        }

        [HttpPost]
        [Route("UpdateSchemaCategory")]
        [AuthorizeFilter("Edit")]
        public BaseResponse<SchemaCategoryVM> UpdateSchemaCategory(SchemaCategoryVM schemaCategoryVM)
        {
            SchemaCategoryDTO schemaCategoryDTO = _mapper.Map<SchemaCategoryDTO>(schemaCategoryVM);
            schemaCategoryDTO = _SchemaCategoryService.Update(schemaCategoryDTO);
            schemaCategoryVM = _mapper.Map<SchemaCategoryVM>(schemaCategoryDTO);

            BaseResponse<SchemaCategoryVM> result = new BaseResponse<SchemaCategoryVM>(schemaCategoryVM);

            return result;
        }

        [Route("DeleteSchemaCategory")]
        [HttpPost]
        [AuthorizeFilter("Delete")]
        public ActionResult<BaseResponse<string>> DeleteSchemaCategory(long id)
        {
            try
            {
                _SchemaCategoryService.Delete(id);
                return Ok(new BaseResponse<string>("Deleted Successfully"));
            }
            catch (Exception ex)
            {
                // The failure body carries HttpStatusCode.BadRequest and ex.Message but is sent
                // with Ok, so the HTTP status is 200. Clients must inspect the BaseResponse to
                // tell success from failure.
                BaseResponse<string> faildResult = new BaseResponse<string>(HttpStatusCode.BadRequest, ex.Message);
                return Ok(faildResult);
            }
        }
    }
}

/*
 * Exposes user schema records over HTTP. Each action maps the incoming model to a UserSchemaDTO
 * with AutoMapper, passes it to the injected schema service, maps the result to a view model and
 * wraps it in BaseResponse. Write actions are gated by AuthorizeFilter with "Add" or "Edit" and
 * turn any exception into a 400 carrying only its message. Read actions have neither a filter nor
 * a try block, so their exceptions propagate out of the controller.
 */
using System;
using System.Collections.Generic;
using Archiving.Core.Common;
using Archiving.Core.DataModels.Models;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.Services.Account;
using Archiving.Core.DataModels.SharedModels;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using AutoMapper;
using Archiving.Core.DataModels.ViewModels.Account;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Presentation.APIs.Filters;

namespace Archiving.Presentation.APIs.Controllers.Account
{
    [Route("api/[controller]")]
    [ApiController]
    public class UserSchemaController : ControllerBase
    {
        #region Configuration
        IUserSchemaService _userSchemaService;
        IMapper _mapper;
        #endregion

        #region Constructor
        public UserSchemaController(IUserSchemaService userSchemaService, IMapper mapper)
        {
            _userSchemaService = userSchemaService;
            _mapper = mapper;
        }
        #endregion

        #region Public Methods 

        [HttpPost]
        [Route("CreateUserSchema")]
        [AuthorizeFilter("Add")]
        public ActionResult<BaseResponse<UserSchemaVM>> CreateUserSchema(UserSchemaModel userSchema)
        {
            // Validation errors go back as the ModelState dictionary, while service exceptions go
            // back as a bare message string; neither is wrapped in BaseResponse, so a client sees
            // two error shapes.
            if (ModelState.IsValid)
            {
                try
                {
                    var dataModel = _mapper.Map<UserSchemaDTO>(userSchema);
                    // dataModel is reassigned from the service's return value, so values the
                    // service sets on the created record reach the response.
                    dataModel = _userSchemaService.CreateUserSchema(dataModel);
                    var userSchemaVM = _mapper.Map<UserSchemaVM>(dataModel);
                    return Ok(new BaseResponse<UserSchemaVM>(userSchemaVM));
                }
                catch (Exception ex)
                {
                    return BadRequest(ex.Message);
                }
            }
            else
            {
                return BadRequest(ModelState);
            }
        }

        [HttpPost]
        [Route("UpdateUserSchema")]
        [AuthorizeFilter("Edit")]
        public ActionResult<BaseResponse<UserSchemaVM>> UpdateUserSchema(UserSchemaModel userSchema)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    var dataModel = _mapper.Map<UserSchemaDTO>(userSchema);
                    // Any return value is discarded, and the response is mapped from the DTO built
                    // from the request, so it echoes the submitted data as mapped rather than
                    // re-reading the stored record.
                    _userSchemaService.UpdateUserSchema(dataModel);
                    var userSchemaVM = _mapper.Map<UserSchemaVM>(dataModel);
                    return Ok(new BaseResponse<UserSchemaVM>(userSchemaVM));
                }
                catch (Exception ex)
                {
                    return BadRequest(ex.Message);
                }
            }
            else
            {
                return BadRequest(ModelState);
            }

        }


        [HttpGet]
        [Route("GetUserSchema/{id}")]
        public ActionResult<BaseResponse<UserSchemaVM>> GetUserSchema(long id)
        {
            // There is no null check, so whatever GetSchema yields for an unknown id is mapped and
            // still returned with status 200.
            var dataModel = _userSchemaService.GetSchema(id);
            var schema = _mapper.Map<UserSchemaVM>(dataModel);
            return Ok(new BaseResponse<UserSchemaVM>(schema));
        }


        [HttpGet]
        [Route("GetUserSchemas")]
        public ActionResult<BaseResponse<List<UserSchemaVM>>> GetUserSchemas()
        {
            var dataModel = _userSchemaService.GetUserSchemas();
            var schema = _mapper.Map<List<UserSchemaVM>>(dataModel);
            return Ok(new BaseResponse<List<UserSchemaVM>>(schema));
        }

        [HttpGet]
        [Route("GetUserSchemasByUser")]
        public ActionResult<BaseResponse<List<UserSchemaInfoVM>>> GetUserSchemasByUser(long userId)
        {
            // userId has no route segment, so it binds from the query string, as in ?userId=5.
            var dataModel = _userSchemaService.GetUserSchemasByUser(userId);
            var schema = _mapper.Map<List<UserSchemaInfoVM>>(dataModel);
            return Ok(new BaseResponse<List<UserSchemaInfoVM>>(schema));
        }

        [HttpPost]
        [Route("UpdateSchemaPermissions")]
        [AuthorizeFilter("Edit")]
        public ActionResult<BaseResponse<string>> UpdateSchemaPermissions(long userId, [FromBody] List<UserSchemaModel> SchemaList)
        {
            // Unlike the single-schema actions, this one does not check ModelState. userId comes
            // from the query string and the list from the body, and an empty list is mapped and
            // passed on unchanged.
            try
            {
                var schemaListDTO = _mapper.Map<List<UserSchemaDTO>>(SchemaList);
                _userSchemaService.UpdateSchemaPermissions(userId,schemaListDTO);
                // On success the body is a fixed confirmation string rather than the saved
                // schemas.
                return Ok(new BaseResponse<string>("Data Saved Successfully"));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        #endregion
    }
}

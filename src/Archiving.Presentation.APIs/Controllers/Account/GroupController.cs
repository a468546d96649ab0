/*
 * HTTP endpoints for creating, reading, updating and deleting groups, and for listing a group's
 * users or a company's groups, each marked with an AuthorizeFilter action name (Add, View, Edit or
 * Delete). The actions call IGroupService and convert between view models and DTOs with
 * AutoMapper. Most results are wrapped in BaseResponse. Create and update pass a name-uniqueness
 * check before any write, and exceptions from the service or the mapper become 400 responses with
 * the bare exception message.
 */
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Account;
using Archiving.Core.Services.Account;
using Archiving.Presentation.APIs.Filters;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;

namespace Archiving.Presentation.APIs.Controllers.Account
{
    [Route("api/[controller]")]
    [ApiController]
    public class GroupController : ControllerBase
    {
        IGroupService _groupService;
        IMapper _mapper;

        public GroupController(IGroupService groupService, IMapper mapper)
        {
            _groupService = groupService;
            _mapper = mapper;

        }

        [HttpPost]
        [Route("CreateGroup")]
        [AuthorizeFilter("Add")]
        public ActionResult<BaseResponse<GroupVM>> CreateGroup(GroupVM groupVM)
        {
            // When the model is invalid, control skips the whole block and reaches the final
            // BadRequest(ModelState), which returns the validation errors.
            if (ModelState.IsValid)
            {
                try
                {
                    // The uniqueness check runs on the posted view model before any mapping, so a
                    // name clash is reported without CreateGroup ever being called.
                    if (_groupService.checkIsUniqueGroup(groupVM))
                    {
                        var groupDTO = _mapper.Map<GroupDTO>(groupVM);
                        // The DTO returned by the service replaces the one sent in, so the
                        // response carries the service's version of the group rather than the
                        // posted one.
                        groupDTO = _groupService.CreateGroup(groupDTO);
                        groupVM = _mapper.Map<GroupVM>(groupDTO);

                        // success

                        return Ok(new BaseResponse<GroupVM>(groupVM));
                    }
                    else
                    {
                        // A duplicate name is answered with HTTP 200 and a BaseResponse body that
                        // carries BadRequest status and the message. Clients must read the status
                        // in the body, not the HTTP code, to detect this case.
                        return Ok(new BaseResponse<string>(HttpStatusCode.BadRequest, "There is group with the same name"));
                    }
                }
                catch (Exception ex)
                {
                    return BadRequest(ex.Message);

                }

            }

            return BadRequest(ModelState);
        }

        [HttpGet]
        [Route("GetGroup/{id}")]
        [AuthorizeFilter("View")]
        public ActionResult<BaseResponse<GroupVM>> GetGroup(long id)
        {
            try
            {
                // If the service returns null for an unknown id, AutoMapper by default maps it to
                // null and the action answers 200 with a null group inside the BaseResponse.
                var groupDTO = _groupService.GetGroup(id);
                var groupVM = _mapper.Map<GroupVM>(groupDTO);

                return Ok(new BaseResponse<GroupVM>(groupVM));

            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }


        [HttpGet]
        [Route("GetGroupUsers/{groupId}")]
        [AuthorizeFilter("View")]
        public ActionResult<BaseResponse<List<UserVM>>> GetGroupUsers(long groupId)
        {
            try
            {
                var userDTO = _groupService.GetGroupUsers(groupId);
                var userVM = _mapper.Map<List<UserVM>>(userDTO);

                return Ok(new BaseResponse<List<UserVM>>(userVM));

            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [HttpGet]
        [Route("GetCompanyGroups/{companyId}")]
        [AuthorizeFilter("View")]
        public ActionResult<BaseResponse<List<GroupVM>>> GetCompanyGroups(long companyId)
        {
            try
            {
                var groupDTO = _groupService.GetCompanyGroups(companyId);
                var groupVM = _mapper.Map<List<GroupVM>>(groupDTO);

                return Ok(new BaseResponse<List<GroupVM>>(groupVM));

            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        [Route("Update")]
        [AuthorizeFilter("Edit")]
        public ActionResult<BaseResponse<GroupVM>> UpdateGroup(GroupVM groupVM)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    // This uses the same uniqueness check as CreateGroup, and on a clash it gives
                    // the same 200 reply with a BadRequest body.
                    if (_groupService.checkIsUniqueGroup(groupVM))
                    {
                        var groupDTO = _mapper.Map<GroupDTO>(groupVM);
                        groupDTO = _groupService.UpdateGroup(groupDTO);
                        groupVM = _mapper.Map<GroupVM>(groupDTO);

                        return Ok(new BaseResponse<GroupVM>(groupVM));
                    }
                    else
                    {
                        return Ok(new BaseResponse<string>(HttpStatusCode.BadRequest, "There is group with the same name"));
                    }
                }
                catch (Exception ex)
                {
                    return BadRequest(ex.Message);

                }

            }

            return BadRequest(ModelState);

        }

        /// <summary>
        /// Id is a simple type that is not in the route, so it is bound from the query string. The
        /// service's result is returned inside Ok as it is, with no mapping and no extra
        /// BaseResponse wrapper.
        /// </summary>
        [Route("DeleteGroup")]
        [HttpPost]
        [AuthorizeFilter("Delete")]
        public ActionResult<BaseResponse<string>> DeleteGroup(long Id)
        {
            try
            {
                var response = _groupService.DeleteGroup(Id);

                return Ok(response);
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }
    }
}

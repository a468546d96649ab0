/*
 * Reads and replaces the permissions of a role. GetPermissionsByRole maps the service's
 * permissions to PermissionVM, and UpdatePermissions hands a role id and a list of page-action ids
 * to IPermissionService. Both return BaseResponse-wrapped results and turn exceptions into a 400
 * with the message. With the [action] route token, each method name becomes the last segment of
 * its URL.
 */
using System;
using System.Collections.Generic;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Account;
using Archiving.Core.Services.Account;
using Archiving.Presentation.APIs.Filters;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;

namespace Archiving.Presentation.APIs.Controllers.Account
{
    [Route("api/[controller]/[action]")]
    [ApiController]
    public class PermissionController : ControllerBase
    {
        IPermissionService _permissionService;
        private readonly IMapper _mapper;
        public PermissionController(IPermissionService permissionService, IMapper mapper)
        {
            _permissionService = permissionService;
            _mapper = mapper;
        }

        /// <summary>
        /// Unlike UpdatePermissions, this read action carries no AuthorizeFilter attribute.
        /// </summary>
        [HttpGet]
        public ActionResult<BaseResponse<List<PermissionVM>>> GetPermissionsByRole(long roleId)
        {
            try
            {
                var permissions = _permissionService.GetPermissionsByRole(roleId);
                var MappedPermissisons = _mapper.Map<List<PermissionVM>>(permissions);

                return Ok(new BaseResponse<List<PermissionVM>>(MappedPermissisons));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        [AuthorizeFilter("Edit")]
        public ActionResult<BaseResponse<string>> UpdatePermissions(long roleId, List<long> PageActionIdList)
        {
            try
            {
                _permissionService.UpdatePermissions(roleId, PageActionIdList);
                // The confirmation text is fixed. The response does not echo back the permissions
                // that were saved.
                return Ok(new BaseResponse<string>("Data Saved Successfully"));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }


    }
}

/*
 * Exposes role management over HTTP, converting between the RoleVm view model and RolesDTO with
 * AutoMapper and delegating the work to IRolesService. Each action first passes a permission check
 * through AuthorizeFilter, named after an entry of the Actions enum. Create and update validate
 * the model, then reject duplicate names, then map the view model to a DTO, call the service and
 * map the result back into a BaseResponse. Create, update and delete turn exceptions into a 400
 * carrying only the message, while the read actions have no such handler.
 */
using System;
using System.Collections.Generic;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Account;
using Archiving.Core.DataModels.ViewModels.Account.Validators;
using Archiving.Core.Services.Account;
using Archiving.Presentation.APIs.Filters;
using AutoMapper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Roles = Archiving.Shared.Enums.Roles;
namespace Archiving.Presentation.APIs.Controllers.Account
{
    /// <summary>
    /// Routes resolve to api/Role/..., because [controller] takes the class name without the
    /// Controller suffix.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class RoleController : ControllerBase
    {
        /// <summary>
        /// Both dependencies come from the constructor and are never reassigned.
        /// </summary>
        IRolesService _roleService;
        IMapper _mapper;
        public RoleController(IRolesService roleService,IMapper mapper)
        {
            _roleService = roleService;
            _mapper = mapper;
        }



        [HttpPost]
        [Route("CreateRole")]
        [AuthorizeFilter(nameof(Shared.Enums.Actions.Add))]

        public ActionResult<BaseResponse<RoleVm>> CreateRole(RoleVm roleVM)
        {
            // Unless SuppressModelStateInvalidFilter is set, [ApiController] rejects invalid
            // models before the action runs, so the else branch only runs when that behavior is
            // turned off.
            if (ModelState.IsValid)
            {
                try
                {
                    // The name check runs before any mapping, so a duplicate never reaches
                    // CreateRole.
                    if (_roleService.checkIsUniqueRole(roleVM))
                    {

                        var roleDTO = _mapper.Map<RolesDTO>(roleVM);
                        // The DTO the service returns replaces the mapped one, so the response
                        // shows what the service produced rather than the raw request.
                        roleDTO = _roleService.CreateRole(roleDTO);
                        roleVM = _mapper.Map<RoleVm>(roleDTO);
                        return Ok(new BaseResponse<RoleVm>(roleVM));
                    }
                    else
                    {
                        // A duplicate name is answered with HTTP 200. The BadRequest code and
                        // message travel inside the BaseResponse body, so clients must read that
                        // status and not the HTTP one.
                        return Ok(new BaseResponse<string>(System.Net.HttpStatusCode.BadRequest, "There is role with the same name"));
                    }
                }
                catch (Exception e)
                {

                    // The body here is only the exception text, not a BaseResponse.
                    return BadRequest(e.Message);
                }

               
            }

            else
            {
                return BadRequest(ModelState);
            }
        }






        [HttpPost]
        [Route("UpdateRole")]
        [AuthorizeFilter(nameof(Shared.Enums.Actions.Edit))]
        public ActionResult<BaseResponse<RoleVm>> UpdateRole(RoleVm roleVM)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    if (_roleService.checkIsUniqueRole(roleVM))
                    {

                        var roleDTO = _mapper.Map<RolesDTO>(roleVM);
                        // The response is built from roleDTO after this call, and any value
                        // UpdateRole returns is not used.
                        _roleService.UpdateRole(roleDTO);
                        roleVM = _mapper.Map<RoleVm>(roleDTO);
                        return Ok(new BaseResponse<RoleVm>(roleVM));
                    }
                    else
                    {
                        return Ok(new BaseResponse<string>(System.Net.HttpStatusCode.BadRequest, "There is role with the same name"));
                    }
                }
                catch (Exception e)
                {

                    return BadRequest(e.Message);
                }
            }

            else
            {
                return BadRequest(ModelState);
            }



        }








        [HttpGet]
        [Route("GetRole/{id}")]
        [AuthorizeFilter(nameof(Shared.Enums.Actions.View))]

        public ActionResult<BaseResponse<RoleVm>> GetRole(long id)
        {
            // No try/catch, so a service exception is left to the framework's own error handling.
            var role = _roleService.GetRole(id);
            var result = _mapper.Map<RoleVm>(role);
            return Ok(new BaseResponse<RoleVm>(result));

        }







        [HttpGet]
        [Route("GetRoles")]
        [AuthorizeFilter(nameof(Shared.Enums.Actions.View))]
        public ActionResult<BaseResponse<List<RoleVm>>> GetRoles()
        {
            var roles = _roleService.GetRoles();
            var result = _mapper.Map<List<RoleVm>>(roles);
            return Ok(new BaseResponse<List<RoleVm>>(result));
        }

        /// <summary>
        /// Id has no route placeholder, so it binds from the query string, for example POST
        /// api/Role/DeleteRole?Id=5.
        /// </summary>
        [Route("DeleteRole")]
        [HttpPost]
        [AuthorizeFilter(nameof(Shared.Enums.Actions.Delete))]
        public ActionResult<BaseResponse<string>> DeleteRole(long Id)
        {
            try
            {
                _roleService.DeleteRole(Id);
                return Ok(new BaseResponse<string>("Deleted Successfully"));

            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }





        /// <summary>
        /// The route segment feeds companyId, so GET api/Role/GetCompanyRoles/3 asks the service
        /// for roles of company 3.
        /// </summary>
        [HttpGet]
        [Route("GetCompanyRoles/{companyId}")]
        [AuthorizeFilter(nameof(Shared.Enums.Actions.View))]
        public ActionResult<BaseResponse<List<RoleVm>>> GetCompanyRoles(long companyId)
        {
            var roles = _roleService.GetCompanyRoles(companyId);
            var result = _mapper.Map<List<RoleVm>>(roles);
            return Ok(new BaseResponse<List<RoleVm>>(result));
        }










    }

}

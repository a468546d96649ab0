/*
 * A single endpoint that lists the page actions linked to a role. It reads them from
 * IPageActionService, maps them to PageActionVM with AutoMapper and wraps them in a BaseResponse,
 * answering 400 with the exception message on any failure. The [action] route token makes the URL
 * api/PageAction/GetPageActionsByRole.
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
    public class PageActionController : ControllerBase
    {
        IPageActionService _pageActionService;
        private readonly IMapper _mapper;

        public PageActionController(IPageActionService pageActionService, IMapper mapper)
        {
            _pageActionService = pageActionService;
            _mapper = mapper;
        }

        [HttpGet]
        [AuthorizeFilter("View")]
        public ActionResult<BaseResponse<List<PageActionVM>>> GetPageActionsByRole(long roleId)
        {
            try
            {
                var pagesActions = _pageActionService.GetPageActionByRole(roleId);
                var MappedPagesActions = _mapper.Map<List<PageActionVM>>(pagesActions);

                return Ok(new BaseResponse<List<PageActionVM>>(MappedPagesActions));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }
    }
}

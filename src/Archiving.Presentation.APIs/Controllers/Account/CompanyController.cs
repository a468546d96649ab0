/*
 * Exposes one read endpoint that fetches a company by id from the company service, maps it with
 * AutoMapper to CompanyVM and wraps it in a BaseResponse. Any exception becomes a 400 response
 * carrying only the exception message.
 */
using System;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Account;
using Archiving.Core.Services.Account;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;

namespace Archiving.Presentation.APIs.Controllers.Account
{
    [Route("api/[controller]")]
    [ApiController]
    public class CompanyController : ControllerBase
    {

        private ICompanyService _companyService;
        private readonly IMapper _mapper;

        public CompanyController(ICompanyService companyService, IMapper mapper)
        {
            _companyService = companyService;
            _mapper = mapper;
        }

        [Route("GetCompany/{id}")]
        [HttpGet]
        public ActionResult<BaseResponse<CompanyVM>> GetCompany(long id)
        {
            try
            {
                // Mapping runs inside the try, so a failure in either the service call or the
                // mapping is caught below and returned as a 400 rather than escaping the action.
                var company = _mapper.Map<CompanyVM>(_companyService.GetCompany(id));

                return Ok(new BaseResponse<CompanyVM>(company));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }
    }
}

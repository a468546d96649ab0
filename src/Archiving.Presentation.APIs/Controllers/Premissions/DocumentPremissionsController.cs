/*
 * Exposes one read-only endpoint, api/DocumentPremissions/GetAllPremissionsCanApplied, which
 * returns the document permission names from IDocumentPremissionsService wrapped in BaseResponse.
 * The directory permissions controller uses the same action route under a different controller
 * prefix, so the two URLs do not collide.
 */
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.Services.Premissions;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace Archiving.Presentation.APIs.Controllers.Premissions
{
    [Route("api/[controller]")]
    [ApiController]
    public class DocumentPremissionsController : ControllerBase
    {
        private IDocumentPremissionsService _documentPremissionsService;
        private IMapper _mapper;

        public DocumentPremissionsController(IDocumentPremissionsService documentPremissionsService, IMapper mapper)
        {
            _documentPremissionsService = documentPremissionsService;
            _mapper = mapper;
        }

        [HttpGet]
        [Route("GetAllPremissionsCanApplied")]
        public ActionResult<BaseResponse<List<string>>> GetAllPremissionsCanApplied()
        {
            List<string> premissions = _documentPremissionsService.GetAllDocumentPrecmissions();
            BaseResponse<List<string>> result = new BaseResponse<List<string>>(premissions);

            return Ok(result);
        }
    }
}

/*
 * Exposes document metadata over HTTP under api/MetaData. Each action maps its incoming view model
 * or id to the service layer's DTO types with AutoMapper, calls IMetaDataService, maps the result
 * back to MetaDataVM and wraps it in BaseResponse. The controller holds no state beyond the
 * injected service and mapper, so the actions are independent and can be called in any order.
 */
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Document;
using Archiving.Core.Services.Document;
using AutoMapper;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace Archiving.Presentation.APIs.Controllers.MetaData
{
    /// <summary>
    /// The class route combines with each action's Route, so AddMetaData is reached at
    /// api/MetaData/AddMetaData.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("CorsPolicy")]
    public class MetaDataController : ControllerBase
    {
        private IMetaDataService _MetaDataService;
        private readonly IMapper _mapper;

        public MetaDataController(IMetaDataService MetaDataService, IMapper mapper)
        {
            _MetaDataService = MetaDataService;
            _mapper = mapper;
        }

        [HttpPost]
        [Route("AddMetaData")]
        public BaseResponse<MetaDataVM> AddMetaData(MetaDataVM MetaDataVM)
        {
            MetaDataDTO MetaDataDTO = _mapper.Map<MetaDataDTO>(MetaDataVM);
            // The DTO returned by Add, not the one that was sent in, is mapped back, so any values
            // the service fills in reach the caller.
            MetaDataDTO = _MetaDataService.Add(MetaDataDTO);
            MetaDataVM = _mapper.Map<MetaDataVM>(MetaDataDTO);
            BaseResponse<MetaDataVM> result = new BaseResponse<MetaDataVM>(MetaDataVM);

            return result;
        }

        [HttpGet]
        [Route("GetDocumentsMetadata")]
        public ActionResult<BaseResponse<IEnumerable<MetaDataVM>>> GetDocumentMetadata(long documentId)
        {
            IEnumerable<MetaDataDTO> MetaDataDTOs = _MetaDataService.GetDocumentMetadata(documentId);
            IEnumerable<MetaDataVM> MetaDataVMs = _mapper.Map<IEnumerable<MetaDataVM>>(MetaDataDTOs);
            BaseResponse<IEnumerable<MetaDataVM>> result = new BaseResponse<IEnumerable<MetaDataVM>>(MetaDataVMs);
            return Ok(result);
        }

        [HttpGet]
        [Route("GetDocumentMetadataHotKey")]
        public ActionResult<BaseResponse<IEnumerable<MetaDataVM>>> GetDocumentMetadataHotKey(long documentId)
        {
            IEnumerable<MetaDataDTO> MetaDataDTOs = _MetaDataService.GetDocumentMetadataHotKey(documentId);
            IEnumerable<MetaDataVM> MetaDataVMs = _mapper.Map<IEnumerable<MetaDataVM>>(MetaDataDTOs);
            BaseResponse<IEnumerable<MetaDataVM>> result = new BaseResponse<IEnumerable<MetaDataVM>>(MetaDataVMs);
            return Ok(result);
        }

    }
}

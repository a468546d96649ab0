/*
 * Exposes create, list, update and delete for document extensions, each gated by an
 * AuthorizeFilter permission name. Incoming view models are mapped to DTOs with AutoMapper and
 * passed to the document extension service. The service's result is then mapped back to view
 * models. Create, list and update wrap that result in BaseResponse, while delete returns the bare
 * view model.
 */
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.ViewModels.Document;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.Services.Document;
using Archiving.Presentation.APIs.Filters;
using AutoMapper;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace Archiving.Presentation.APIs.Controllers.DocumentExtension
{
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("CorsPolicy")]
    public class DocumentExtensionController : ControllerBase
    {
        IDocumentExtensionService _DocumentExtensionService;
        private readonly IMapper _mapper;
        public DocumentExtensionController(IDocumentExtensionService DocumentExtensionService,
                             IMapper mapper)
        {
            _DocumentExtensionService = DocumentExtensionService;
            _mapper = mapper;
        }

        [HttpPost]
        [Route("CreateDocumentExtension")]
        [AuthorizeFilter("Add")]

        public ActionResult<BaseResponse<DocumentExtensionVM>> CreateDocumentExtension(DocumentExtensionVM DocumentExtensionVM)
        {
            DocumentExtensionDTO documentExt = _mapper.Map<DocumentExtensionDTO>(DocumentExtensionVM);
            DocumentExtensionDTO documentExtDTO = _DocumentExtensionService.Add(documentExt);
            // Overwrites the parameter with the mapping of what the service returned, so the
            // response shows the stored result rather than the client's input.
            DocumentExtensionVM = _mapper.Map<DocumentExtensionVM>(documentExtDTO);
            BaseResponse<DocumentExtensionVM> respons = new BaseResponse<DocumentExtensionVM>(DocumentExtensionVM);
            return Ok(respons);
        }

        [HttpGet]
        [Route("getAllDocumentExtensions")]
        [AuthorizeFilter("View")]
        public ActionResult<BaseResponse<IEnumerable<DocumentExtensionVM>>> GetAllDocumentExtensions()
        {
            var documentsExt = _DocumentExtensionService.GetAll();
            // AutoMapper maps the whole sequence, element by element, into view models.
            var documentsExtVM = _mapper.Map<IEnumerable<DocumentExtensionVM>>(documentsExt);

            BaseResponse<IEnumerable<DocumentExtensionVM>> respons = new BaseResponse<IEnumerable<DocumentExtensionVM>>(documentsExtVM);
            return Ok(respons);
        }


        [HttpPost]
        [Route("UpdateDocumentExtension")]
        [AuthorizeFilter("Edit")]
        public BaseResponse<DocumentExtensionVM> UpdateDocumentExtension(DocumentExtensionVM documentExtVM)
        {
            DocumentExtensionDTO documentExt = _mapper.Map<DocumentExtensionDTO>(documentExtVM);
            DocumentExtensionDTO documentExtDTO = _DocumentExtensionService.Update(documentExt);
            documentExtVM = _mapper.Map<DocumentExtensionVM>(documentExtDTO);
            BaseResponse<DocumentExtensionVM> respons = new BaseResponse<DocumentExtensionVM>(documentExtVM);
            return respons;
        }
        [Route("DeleteDocumentExtension")]
        [HttpPost]
        [AuthorizeFilter("Delete")]
        public ActionResult DeleteDocumentExtension(long id)
        {
            // The service hands back the deleted item's DTO, which is mapped and returned without
            // a BaseResponse wrapper.
            var documentExtDTO = _DocumentExtensionService.Delete(id);
            var documentExtVM = _mapper.Map<DocumentExtensionVM>(documentExtDTO);
            return Ok(documentExtVM);
        }
    }
}

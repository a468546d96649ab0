/*
 * An ASP.NET Core API controller under "api/Document" that turns HTTP calls into document
 * operations. Each action maps the incoming view model to a DTO with AutoMapper, calls one
 * injected service (the document service, the document actions service, the directory service or
 * the permissions service), maps the result back to a view model and wraps it in a BaseResponse.
 * Upload reads its files and two text fields from a multipart form, using GetAcquisitionType and
 * GetLocation. The controller keeps no state between requests apart from the injected services.
 * UpdateDocument is the only action that catches service exceptions; in the other actions they
 * propagate to the pipeline.
 */
using Archiving.Core.Data.Document;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.DTOs.Premissions;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Account;
using Archiving.Core.DataModels.ViewModels.Document;
using Archiving.Core.DataModels.ViewModels.Premissions;
using Archiving.Core.Services.Document;
using Archiving.Core.Services.DirectoryManagement;
using Archiving.Core.Services.Premissions;
using Archiving.Presentation.APIs.Filters;
using AutoMapper;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Archiving.Presentation.APIs.Controllers.Document
{
    /// <summary>
    /// With [ApiController], simple parameters such as long ids and names bind from the query
    /// string, and view model parameters bind from the JSON body.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("CorsPolicy")]
    public class DocumentController : ControllerBase
    {
        IDocumentService _documentService;
        IDirectoryService _directoryService;
        private readonly IMapper _mapper;
        IDocumentActionsService _documentActionsService;
        IDocumentPremissionsService _documentPremissionsService;
        /// <summary>
        /// Every dependency comes from the DI container and is stored once. No action checks these
        /// fields for null, so all five services must be registered.
        /// </summary>
        public DocumentController(IDocumentService documentService, IMapper mapper, IDocumentPremissionsService documentPremissionsService
            , IDirectoryService directoryService, IDocumentActionsService documentActionsService)
        {
            _documentService = documentService;
            _directoryService = directoryService;
            _documentPremissionsService = documentPremissionsService;
            _documentActionsService = documentActionsService;
            _mapper = mapper;
        }

        [HttpPost]
        [Route("UpdateDocument")]
        public async Task<BaseResponse<DocumentVM>> UpdateDocument(DocumentVM documentVM)
        {
            // The view model is mapped before the try block, so a mapping failure here is not
            // turned into the BadRequest response below.
            var document = _mapper.Map<DocumentDTO>(documentVM);
            Log.Error("You forgot to follow me for more programming made simple articles!");
            try
            {
               var res = await _documentService.UpdateDocument(document);
                documentVM = _mapper.Map<DocumentVM>(res);
            }
            catch (System.Exception ex)
            {
                // Any service failure becomes a BaseResponse that carries BadRequest and the
                // exception message, rather than an unhandled exception.
                return new BaseResponse<DocumentVM>(System.Net.HttpStatusCode.BadRequest, ex.Message);
            }
            return new BaseResponse<DocumentVM>(documentVM);
        }

        [HttpPost]
        [Route("Upload")]
        [DisableRequestSizeLimit]
        [AuthorizeFilter("View")]
        public async Task<ActionResult<BaseResponse<List<DocumentVM>>>> Upload()
        {
            // The request is read as a multipart form. Request.Form fails if the body is not form
            // data.
            Log.Error("You forgot to follow me for more programming made simple articles!");

            var files = Request.Form.Files;
            // The two form fields are read before the upload and passed to the service together
            // with every file in the form, in a single call.
            var acquisitionType = GetAcquisitionType();
            var location = GetLocation();
            var documents = await _documentService.UploadDocuments(acquisitionType,location, files);
            var documentsVM = _mapper.Map<List<DocumentVM>>(documents);
            BaseResponse<List<DocumentVM>> response = new BaseResponse<List<DocumentVM>>(documentsVM);
            return response;
        }
        private Microsoft.Extensions.Primitives.StringValues GetAcquisitionType()
        {
            // The initial value is overwritten by the out argument, so a missing field gives an
            // empty StringValues, not this literal.
            Microsoft.Extensions.Primitives.StringValues acquisitionTypeString = "";
            Request.Form.TryGetValue("AcquisitionType", out acquisitionTypeString);
            // ToString joins repeated fields with commas, so AcquisitionType=a sent together with
            // AcquisitionType=b yields the single value "a,b". An empty or missing field gives an
            // empty string.
            acquisitionTypeString = acquisitionTypeString.ToString();
            return acquisitionTypeString;
        }
        private Microsoft.Extensions.Primitives.StringValues GetLocation()
        {
            Microsoft.Extensions.Primitives.StringValues locationString = "";
            // Works the same way as GetAcquisitionType, but for the "Location" form field.
            Request.Form.TryGetValue("Location", out locationString);
            locationString = locationString.ToString();
            return locationString;
        }

        [HttpGet]
        [Route("GetUserDocuments")]
        public ActionResult<BaseResponse<IEnumerable<DocumentVM>>> GetUserDocuments()
        {
            // ToList runs the service query once, before mapping. The result is mapped in two
            // steps: first to DocumentDTO, then to DocumentVM.
            var documentsInfo = _documentService.GetUserDocumentList().ToList();
            IEnumerable<DocumentDTO> documents = _mapper.Map<IEnumerable<DocumentDTO>>(documentsInfo);
            var docs = _mapper.Map<IEnumerable<DocumentVM>>(documents);
            var res = new BaseResponse<IEnumerable<DocumentVM>>(docs);
            return Ok(res);
        }
        [HttpGet]
        [Route("GetDocument")]
        public ActionResult<BaseResponse<DocumentVM>> GetDocument(long id)
        {
            // Uses the same service call as GetById further down; only the route and the query
            // parameter name (id versus key) differ.
            var documentDto = _documentService.GetById(id);
            var doc = _mapper.Map<DocumentVM>(documentDto);
            var res = new BaseResponse<DocumentVM>(doc);
            return Ok(res);
        }
        [HttpPost]
        [Route("MoveDocument")]
        public ActionResult<BaseResponse<DocumentVM>> MoveDocument( MoveDocumentVM moveDocumentVM)
        {

            // Move and copy take the same MoveDocumentVM shape. Which operation runs depends only
            // on the service method that is called.
            var moveDoc = _mapper.Map<MoveDocumentDTO>(moveDocumentVM);
            var docDto = _documentActionsService.MoveDocument(moveDoc);
            var doc = _mapper.Map<DocumentVM>(docDto);
            var res = new BaseResponse<DocumentVM>(doc);
            return Ok(res);
        }
        [HttpPost]
        [Route("CopyDocument")]
        public ActionResult<BaseResponse<DocumentVM>> CopyDocument(MoveDocumentVM moveDocumentVM)
        {

            var copyDoc = _mapper.Map<MoveDocumentDTO>(moveDocumentVM);
            var docDto = _documentActionsService.CopyDocument(copyDoc);
            var doc = _mapper.Map<DocumentVM>(docDto);
            var res = new BaseResponse<DocumentVM>(doc);
            return Ok(res);
        }
        [HttpPost]
        [Route("ConfirmMoveDocumentByNewName")]
        public ActionResult<BaseResponse<DocumentVM>> ConfirmMoveDocumentByNewName(MoveDocumentVM moveDocumentVM)
        {
            var moveDoc = _mapper.Map<MoveDocumentDTO>(moveDocumentVM);
            // Hands the move to the actions service's ConfirmMoveDocumentByNewName, using the same
            // MoveDocumentDTO mapping as MoveDocument.
            var docDto = _documentActionsService.ConfirmMoveDocumentByNewName(moveDoc);
            var doc = _mapper.Map<DocumentVM>(docDto);
            var res = new BaseResponse<DocumentVM>(doc);
            return Ok(res);
        }
        [HttpPost]
        [Route("ConfirmOverideMoveDocument")]
        public ActionResult<BaseResponse<DocumentVM>> ConfirmOverideMoveDocument(MoveDocumentVM moveDocumentVM)
        {
            var moveDoc = _mapper.Map<MoveDocumentDTO>(moveDocumentVM);
            // The route says "Overide" but the service method says "Override". Clients must call
            // the route exactly as spelled.
            var docDto = _documentActionsService.ConfirmOverrideMoveDocument(moveDoc);
            var doc = _mapper.Map<DocumentVM>(docDto);
            var res = new BaseResponse<DocumentVM>(doc);
            return Ok(res);
        }
        [HttpGet]
        [Route("GetDocumentUsers")]
        public ActionResult<BaseResponse<List<UserVM>>> GetDocumentUsers(long documentId)
        {
            // The users returned for the document are mapped to UserVM, not to a document view
            // model.
            var documentUsersDto = _documentService.GetDocumentUsers(documentId);
            var users = _mapper.Map<List<UserVM>>(documentUsersDto);
            var documentUsers = new BaseResponse<List<UserVM>>(users);
            return Ok(documentUsers);
        }

        [HttpGet]
        [Route("GetDocumentByName")]
        public ActionResult<BaseResponse<List<DocumentVM>>> GetDocumentByName(string documentName, long userId)
        {
            // The lookup takes both the name and the userId from the query string and passes them
            // through unchanged.
            var documentsDto = _documentService.GetDocumentByName(documentName, userId);
            var documents = _mapper.Map<List<DocumentVM>>(documentsDto);
            var res = new BaseResponse<List<DocumentVM>>(documents);
            return Ok(res);
        }
        [HttpGet]
        [Route("GetById")]
        public ActionResult<DocumentVM> GetById(long key)
        {
            // Although the return type is declared as DocumentVM, the body sent back is the
            // BaseResponse wrapper produced by Ok.
            var documentDto = _documentService.GetById(key);
            var document = _mapper.Map<DocumentVM>(documentDto);
            var baseResponse = new BaseResponse<DocumentVM>(document);
            return Ok(baseResponse);
        }
        [HttpGet]
        [Route("GetDocumentPath")]
        public ActionResult<BaseResponse<string>> GetDocumentPath(long directoryId,string documentName)
        {
            // The directory service builds the path from the directory id and the document name.
            // No document record is looked up here.
            string path = _directoryService.GetDirectoryPathForDocument(directoryId, documentName);
            var res = new BaseResponse<string>(path);
            return Ok(res);
        }
        [HttpPost]
        [Route("SendDocumentToTrash")]
        public ActionResult<BaseResponse<DocumentVM>> SendDocumentToTrash(RemoveDocumentVM moveDocumentVM)
        {
            // The RemoveDocumentVM is mapped to RemoveDocumentDTO, so this action relies on its
            // own AutoMapper profile entry, not the move mapping.
            var removeDoc = _mapper.Map<RemoveDocumentDTO>(moveDocumentVM);
            var docDto = _documentActionsService.SendDocumentToTrash(removeDoc);
            var doc = _mapper.Map<DocumentVM>(docDto);
            var res = new BaseResponse<DocumentVM>(doc);
            return Ok(res);
        }
        [HttpGet]
        [Route("GetDocumentDirectory")]
        public ActionResult<BaseResponse<DocumentVM>> GetDocumentDirectory(long docId)
        {
            // The directory found for the document is mapped into a DocumentVM, so the response
            // has the document view model's shape.
            var directoryDto = _directoryService.GetDirectoryByDocument(docId);
            var directory = _mapper.Map<DocumentVM>(directoryDto);
            var baseResponse = new BaseResponse<DocumentVM>(directory);
            return Ok(baseResponse);
        }
        [HttpGet]
        [Route("GetDocumentPremissions")]
        public ActionResult<BaseResponse<List<UserDocumentVM>>> GetDocumentPremissions(long docId)
        {
            // The permissions result is mapped to a single DocumentVM and wrapped as
            // BaseResponse<DocumentVM>, whatever the declared return type says.
            var userDocument = _documentPremissionsService.GetDocumentPremissions(docId);
            var document = _mapper.Map<DocumentVM>(userDocument);
            var baseResponse = new BaseResponse<DocumentVM>(document);
            return Ok(baseResponse);
        }
        [HttpPost]
        [Route("ConfirmCopyDocumentByNewName")]
        public ActionResult<DocumentVM> ConfirmCopyDocumentByNewName(MoveDocumentVM moveDocumentVM)
        {
            var copyDoc = _mapper.Map<MoveDocumentDTO>(moveDocumentVM);
            // Uses the same MoveDocumentDTO mapping as CopyDocument, but calls the actions
            // service's new-name copy path.
            var docDto = _documentActionsService.ConfirmCopyDocumentByNewName(copyDoc);
            var document = _mapper.Map<DocumentVM>(docDto);
            var res = new BaseResponse<DocumentVM>(document);
            return Ok(res);
        }
        [HttpPost]
        [Route("ConfirmOverrideCopyDocument")]
        public ActionResult<DocumentVM> ConfirmOverrideCopyDocument(MoveDocumentVM moveDocumentVM)
        {
            var copyDoc = _mapper.Map<MoveDocumentDTO>(moveDocumentVM);
            // The override variant of copy. Input and output mapping are the same as in the other
            // copy actions.
            var docDto = _documentActionsService.ConfirmOverrideCopyDocument(copyDoc);
            var doc = _mapper.Map<DocumentVM>(docDto);
            var res = new BaseResponse<DocumentVM>(doc);
            return Ok(res);
        }
        [HttpPost]
        [Route("DeleteDocument")]

        public ActionResult<BaseResponse<DocumentVM>> DeleteDocument(long documentId)
        {
            // documentId is a simple type, so it binds from the query string even though this is a
            // POST. The service result is mapped back to a DocumentVM.
            var doc = _documentService.DeleteDocument(documentId);
            var documentVM = _mapper.Map<DocumentVM>(doc);
            var res = new BaseResponse<DocumentVM>(documentVM);
            return Ok(res);
        }
    }
}

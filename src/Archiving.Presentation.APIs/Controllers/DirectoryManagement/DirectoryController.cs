/*
 * Exposes directory operations as HTTP endpoints under api/Directory. Most actions follow the same
 * path. AutoMapper turns the request view model into a DTO, and one of two injected services does
 * the work. The resulting DTO is mapped back to a view model and returned with 200 OK inside a
 * BaseResponse. The controller keeps no state of its own beyond those services, and it catches no
 * exceptions, so anything a service throws propagates out of the action.
 */
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.DTOs.DirectoryManagement;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Account;
using Archiving.Core.DataModels.ViewModels.DirectoryManagement;
using Archiving.Core.Services.DirectoryManagement;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;


namespace Archiving.Presentation.APIs.Controllers.DirectoryManagement
{
    /// <summary>
    /// "[controller]" resolves to "Directory", so each action's Route is appended to it, for
    /// example POST api/Directory/CreateDirectory. [ApiController] binds complex parameters from
    /// the request body and simple ones such as long from the query string.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class DirectoryController : ControllerBase
    {
        /// <summary>
        /// Handles creation, lookup, update, deletion and the permission and user queries, while
        /// _directoryActionsService handles the move and copy operations.
        /// </summary>
        private IDirectoryService _directoryService;
        private readonly IMapper _mapper;
        private IDirectoryActionsService _directoryActionsService;

        /// <summary>
        /// All three dependencies arrive through constructor injection and are only stored here.
        /// </summary>
        public DirectoryController(IDirectoryService directoryService, IMapper mapper, IDirectoryActionsService directoryActionsService)
        {
            _directoryService = directoryService;
            _directoryActionsService = directoryActionsService;
            _mapper = mapper;
        }


        [HttpPost]
        [Route("CreateDirectory")]
        public ActionResult<BaseResponse<DirectoryVM>> CreateDirectory(CreateDirectoryVM createDirectoryVM)
        {
            // Request view model to DTO, then back to a view model for the response, so the
            // service layer only ever sees DTOs.
            CreateDirectoryDTO createDirectoryDTO = _mapper.Map<CreateDirectoryDTO>(createDirectoryVM);
            DirectoryDTO createdDirectoryDTO = _directoryService.CreateDirectory(createDirectoryDTO);

            var createdDirectoryVM = _mapper.Map<DirectoryVM>(createdDirectoryDTO);
            // Clearing both related-directory properties limits the response to the directory's
            // own fields, whatever the mapping copied from the DTO.
            createdDirectoryVM.ChildDirectories = null;
            createdDirectoryVM.ParentDirectory = null;
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(createdDirectoryVM);
            return Ok(response);
        }


        [HttpGet]
        [Route("GetById")]
        public ActionResult<BaseResponse<DirectoryVM>> GetById(long Id)
        {

            // No null check here, so whatever the service returns for an unknown Id is mapped and
            // wrapped as is. Related directories are not cleared, unlike the write actions.
            DirectoryDTO DirectoryDTO = _directoryService.GetById(Id);
            DirectoryVM DirectoryVM = _mapper.Map<DirectoryVM>(DirectoryDTO);
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(DirectoryVM);

            return Ok(response);
        }


        [HttpPost]
        [Route("MoveDirectory")]
        public ActionResult<BaseResponse<DirectoryVM>> MoveDirectory(MoveDirectoryVM moveDirectoryVM)
        {
            // The same MoveDirectoryVM shape is used by the copy and the confirm actions below,
            // and each sends it to a different IDirectoryActionsService method.
            MoveDirectoryDTO moveDirectoryDTO = _mapper.Map<MoveDirectoryDTO>(moveDirectoryVM);
            DirectoryDTO resultDirectoryDTO = _directoryActionsService.MoveDirectory(moveDirectoryDTO);

            var resultDirectoryVM = _mapper.Map<DirectoryVM>(resultDirectoryDTO);
            resultDirectoryVM.ChildDirectories = null;
            resultDirectoryVM.ParentDirectory = null;
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(resultDirectoryVM);
            return Ok(response);
        }

        [HttpPost]
        [Route("CopyDirectory")]
        public ActionResult<BaseResponse<DirectoryVM>> CopyDirectory(MoveDirectoryVM moveDirectoryVM)
        {
            MoveDirectoryDTO moveDirectoryDTO = _mapper.Map<MoveDirectoryDTO>(moveDirectoryVM);
            DirectoryDTO resultDirectoryDTO = _directoryActionsService.CopyDirectory(moveDirectoryDTO);

            var resultDirectoryVM = _mapper.Map<DirectoryVM>(resultDirectoryDTO);
            resultDirectoryVM.ChildDirectories = null;
            resultDirectoryVM.ParentDirectory = null;
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(resultDirectoryVM);
            return Ok(response);
        }

        [HttpPost]
        [Route("ConfirmMoveDirectoryByNewName")]
        public ActionResult<BaseResponse<DirectoryVM>> ConfirmMoveDirectoryByNewName(MoveDirectoryVM moveDirectoryVM)
        {
            // Passes the mapped request to the service's rename-on-move path. The response is
            // trimmed of parent and child directories like the plain move.
            MoveDirectoryDTO moveDirectoryDTO = _mapper.Map<MoveDirectoryDTO>(moveDirectoryVM);
            DirectoryDTO resultDirectoryDTO = _directoryActionsService.ConfirmMoveDirectoryByNewName(moveDirectoryDTO);

            var resultDirectoryVM = _mapper.Map<DirectoryVM>(resultDirectoryDTO);
            resultDirectoryVM.ChildDirectories = null;
            resultDirectoryVM.ParentDirectory = null;
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(resultDirectoryVM);
            return Ok(response);
        }

        /// <summary>
        /// Unlike its sibling actions, this one binds the body straight to MoveDirectoryDTO. The
        /// mapping call then maps a MoveDirectoryDTO to the same type.
        /// </summary>
        [HttpPost]
        [Route("ConfirmOverideMoveDirectory")]
        public ActionResult<BaseResponse<DirectoryVM>> ConfirmOverideMoveDirectory(MoveDirectoryDTO moveDirectoryVM)
        {
            MoveDirectoryDTO moveDirectoryDTO = _mapper.Map<MoveDirectoryDTO>(moveDirectoryVM);
            DirectoryDTO resultDirectoryDTO = _directoryActionsService.ConfirmOverideMoveDirectory(moveDirectoryDTO);

            var resultDirectoryVM = _mapper.Map<DirectoryVM>(resultDirectoryDTO);
            resultDirectoryVM.ChildDirectories = null;
            resultDirectoryVM.ParentDirectory = null;
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(resultDirectoryVM);
            return Ok(response);
        }

        [HttpPost]
        [Route("UpdateDirectory")]
        public ActionResult<BaseResponse<DirectoryVM>> UpdateDirectory(DirectoryVM DirectoryVM)
        {
            // The whole DirectoryVM from the body is mapped, so any field the client sends,
            // including related directories, reaches UpdateDirectory unless the mapping profile
            // drops it.
            DirectoryDTO DirectoryDTO = _mapper.Map<DirectoryDTO>(DirectoryVM);
            DirectoryDTO updatedDirectoryDTO = _directoryService.UpdateDirectory(DirectoryDTO);
            var updatedDirectoryVM = _mapper.Map<DirectoryVM>(updatedDirectoryDTO);
            updatedDirectoryVM.ChildDirectories = null;
            updatedDirectoryVM.ParentDirectory = null;
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(updatedDirectoryVM);
            return Ok(response);
        }


        [HttpGet]
        [Route("GetDirectoryContents")]
        public ActionResult<BaseResponse<DirectoryVM>> GetDirectoryContents(long directoryId)
        {

            // The contents result keeps ChildDirectories and ParentDirectory as mapped, since here
            // they are part of what the caller asked for.
            DirectoryDTO DirectoryDTO = _directoryService.GetDirectoryContents(directoryId);
            DirectoryVM DirectoryVM = _mapper.Map<DirectoryVM>(DirectoryDTO);
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(DirectoryVM);

            return Ok(response);
        }

        [HttpGet]
        [Route("GetDirectoryUsers")]
        public ActionResult<BaseResponse<List<UserVM>>> GetDirectoryUsers(long directoryId)
        {

            // AutoMapper maps the list element by element, so an empty list from the service
            // yields an empty list in the response.
            List<UserDTO> UserDTO = _directoryService.GetDirectoryUsers(directoryId);
            var UserVm = _mapper.Map<List<UserVM>>(UserDTO);
            BaseResponse<List<UserVM>> response = new BaseResponse<List<UserVM>>(UserVm);

            return Ok(response);
        }


        [HttpGet]
        [Route("GetDirectoryPremission")]
        public ActionResult<BaseResponse<DirectoryVM>> GetDirectoryPremission(long directoryId, long userId)
        {

            // Both ids go from the query string to the service. The returned directory carries
            // whatever permission data the service attaches for that user.
            DirectoryDTO DirectoryDTO = _directoryService.GetDirectoryPremissions(directoryId, userId);
            DirectoryVM DirectoryVM = _mapper.Map<DirectoryVM>(DirectoryDTO);
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(DirectoryVM);

            return Ok(response);
        }

        [HttpGet]
        [Route("GetUserDirectories")]
        public ActionResult<BaseResponse<List<DirectoryVM>>> GetUserDirectories(long userId)
        {
            List<DirectoryDTO> DirectoryDTO = _directoryService.GetUserDirectories(userId);
            List<DirectoryVM> DirectoryVM = _mapper.Map<List<DirectoryVM>>(DirectoryDTO);
            BaseResponse<List<DirectoryVM>> response = new BaseResponse<List<DirectoryVM>>(DirectoryVM);
            return Ok(response);
        }

        [HttpGet]
        [Route("GetUserDirectoriesTree")]
        public ActionResult<BaseResponse<List<TreeNodesVM>>> GetUserDirectoriesTree()
        {
            // No user id is taken here, so the service alone decides whose directory tree is
            // returned.
            List<TreeNodesDTO> TreeNodesDTOs = _directoryService.GetUserDirectoriesTree();
            List<TreeNodesVM> TreeNodesVMs = _mapper.Map<List<TreeNodesVM>>(TreeNodesDTOs);
            BaseResponse<List<TreeNodesVM>> response = new BaseResponse<List<TreeNodesVM>>(TreeNodesVMs);
            return Ok(response);
        }

        [HttpGet]
        [Route("GetDirectoryDocuments")]
        public ActionResult<BaseResponse<DirectoryVM>> GetDirectoryDocuments(long directoryId, long userId)
        {

            // Two service calls are combined into one response. The first supplies the directory
            // with its documents, and the second is made only to take its UserDirectories for the
            // given user.
            DirectoryDTO DirectoryDTO = _directoryService.GetDirectoryWithDocuments(directoryId);
            // The first call must return a non-null DTO, because its property is assigned
            // directly. The same holds for the permissions result, whose UserDirectories is read
            // without a check.
            DirectoryDTO.UserDirectories = _directoryService.GetDirectoryPremissions(directoryId, userId).UserDirectories;
            DirectoryVM DirectoryVM = _mapper.Map<DirectoryVM>(DirectoryDTO);
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(DirectoryVM);

            return Ok(response);
        }

        [HttpPost]
        [Route("ConfirmCopyDirectoryByNewName")]
        public ActionResult<BaseResponse<DirectoryVM>> ConfirmCopyDirectoryByNewName(MoveDirectoryVM moveDirectoryVM)
        {
            MoveDirectoryDTO moveDirectoryDTO = _mapper.Map<MoveDirectoryDTO>(moveDirectoryVM);
            DirectoryDTO resultDirectoryDTO = _directoryActionsService.ConfirmCopyDirectoryByNewName(moveDirectoryDTO);

            // Unlike the other move and copy actions, this mapped result is returned without
            // clearing ChildDirectories and ParentDirectory.
            var resultDirectoryVM = _mapper.Map<DirectoryVM>(resultDirectoryDTO);
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(resultDirectoryVM);
            return Ok(response);
        }

        [HttpPost]
        [Route("ConfirmOverideCopyDirectory")]
        public ActionResult<BaseResponse<DirectoryVM>> ConfirmOverideCopyDirectory(MoveDirectoryVM moveDirectoryVM)
        {
            MoveDirectoryDTO moveDirectoryDTO = _mapper.Map<MoveDirectoryDTO>(moveDirectoryVM);
            // Follows the same request and response handling as ConfirmOverideMoveDirectory, but
            // calls the copy variant of the service.
            DirectoryDTO resultDirectoryDTO = _directoryActionsService.ConfirmOverideCopyDirectory(moveDirectoryDTO);

            var resultDirectoryVM = _mapper.Map<DirectoryVM>(resultDirectoryDTO);
            resultDirectoryVM.ChildDirectories = null;
            resultDirectoryVM.ParentDirectory = null;
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(resultDirectoryVM);
            return Ok(response);
        }



        [HttpPost]
        [Route("DeleteDirectory")]
        public ActionResult<BaseResponse<DirectoryVM>> DeleteDirectory(long directoryId , long companyId)
        {
             // The service call returns nothing, so a failed delete can only surface as an
             // exception. companyId is passed through unchanged alongside the directory id.
             _directoryService.DeleteDirectoryWithDocuments(directoryId , companyId);

            // The response wraps null data, so a successful delete reaches the client as 200 OK
            // with an empty payload.
            BaseResponse<DirectoryVM> response = new BaseResponse<DirectoryVM>(null);
            return Ok(response);
        }




    }
}

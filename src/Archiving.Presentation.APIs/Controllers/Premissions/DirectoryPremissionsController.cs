/*
 * Manages per-directory permissions for users and groups under api/DirectoryPremissions. The write
 * actions map incoming view models to DTOs, hand them to IDirectoryPremissionsService and return
 * the outcome wrapped in BaseResponse. The read actions return either a plain list of permission
 * names or a mapped directory tree. The three write actions carry AuthorizeFilter("Edit"), and the
 * two reads carry none.
 */
using Archiving.Core.DataModels.DTOs.DirectoryManagement;
using Archiving.Core.DataModels.DTOs.Premissions;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.DirectoryManagement;
using Archiving.Core.DataModels.ViewModels.Premissions;
using Archiving.Core.Services.Premissions;
using Archiving.Presentation.APIs.Filters;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace Archiving.Presentation.APIs.Controllers.Premissions
{
    [Route("api/[controller]")]
    [ApiController]
    public class DirectoryPremissionsController : ControllerBase
    {
        private IDirectoryPremissionsService _directoryPremissionsService;
        private IMapper _mapper;

        public DirectoryPremissionsController(IDirectoryPremissionsService directoryPremissionsService, IMapper mapper)
        {
            _directoryPremissionsService = directoryPremissionsService;
            _mapper = mapper;
        }

        [HttpPost]
        [Route("UpdateGroup")]
        [AuthorizeFilter("Edit")]
        public ActionResult<BaseResponse<List<UserDirectoryVM>>> UpdatePremissionsForGroup(DirectoryGroupPremissionsVM groupPremissionVM)
        {
            DirectoryGroupPremissionsDTO groupPremissionDTO = _mapper.Map<DirectoryGroupPremissionsDTO>(groupPremissionVM);
            List<UserDirectoryDTO> userDirectoryPremissionDTO = _directoryPremissionsService.UpdateDirectoryPremissionsForGroup(groupPremissionDTO);
            List<UserDirectoryVM> userDirectoryPremissionVM = _mapper.Map<List<UserDirectoryVM>>(userDirectoryPremissionDTO);
            BaseResponse<List<UserDirectoryVM>> response = new BaseResponse<List<UserDirectoryVM>>(userDirectoryPremissionVM);

            return Ok(response);
        }

        [HttpPost]
        [Route("UpdateUser")]
        [AuthorizeFilter("Edit")]
        public ActionResult<BaseResponse<bool>> UpdatePremissionsForUser([FromBody] List<UserDirectoryVM> changedUserDirectoriesVM)
        {
            List<UserDirectoryDTO> userDirectoryPremissionDTO = _mapper.Map<List<UserDirectoryDTO>>(changedUserDirectoriesVM);
            bool result = _directoryPremissionsService.UpdateDirectoryPremissionsForUser(userDirectoryPremissionDTO);
            BaseResponse<bool> response = new BaseResponse<bool>(result);

            return Ok(response);
        }

        [HttpGet]
        [Route("GetAllPremissionsCanApplied")]
        public ActionResult<BaseResponse<List<string>>> GetAllPremissionsCanApplied()
        {
            // Permission names are plain strings, so they go into BaseResponse without any mapping
            // step.
            List<string> premissions = _directoryPremissionsService.GetAllDirectoryPrecmissions();
            BaseResponse<List<string>> result = new BaseResponse<List<string>>(premissions);

            return Ok(result);
        }

        [HttpPost]
        [Route("CopyPermissionsToChildren")]
        [AuthorizeFilter("Edit")]
        public ActionResult<BaseResponse<bool>> CopyPermissionsToChildren(long directoryId, long selectedUserId)
        {
            bool result = _directoryPremissionsService.CopyPermissionsToChildren(directoryId, selectedUserId);
            BaseResponse<bool> response = new BaseResponse<bool>(result);

            return Ok(response);
        }

        [HttpGet]
        [Route("GetUserDirectoriesTree")]
        public ActionResult<DirectoryTreeWithPermissionsVM> GetUserDirectoryTree(long selectedUserId)
        {
            DirectoryTreeWithPermissionsDTO directoryTree = _directoryPremissionsService.GetUserDirectoriesTree(selectedUserId);
            DirectoryTreeWithPermissionsVM result = _mapper.Map<DirectoryTreeWithPermissionsVM>(directoryTree);

            return Ok(result);
        }
    }
}

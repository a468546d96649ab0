/*
 * Serves user accounts over HTTP: lookup, login, registration, update, deletion, per-company
 * listing and token refresh, each delegating to IUserService. AutoMapper moves data between the
 * incoming view models, the DTOs the service takes and the UserVM returned to clients. Login is
 * marked AllowAnonymous and RefreshToken has no attribute at all; every other action checks a
 * permission through AuthorizeFilter. Register and UpdateUser validate the model and call
 * checkIsUniqueUser before calling the service. Business rejections such as wrong credentials or a
 * duplicate email come back as HTTP 200 with the real status inside BaseResponse, while caught
 * exceptions become a 400 holding only the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.Models;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Account;
using Archiving.Core.Services.Account;
using Archiving.Presentation.APIs.Filters;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Archiving.Presentation.APIs.Controllers.Account
{
    /// <summary>
    /// EnableCors applies the policy registered under the name CorsPolicy to every action in this
    /// controller.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("CorsPolicy")]
    public class UserController : ControllerBase
    {
        IUserService _userService;
        /// <summary>
        /// Unlike _userService, the mapper field is readonly; both are set only in the constructor.
        /// </summary>
        private readonly IMapper _mapper;
        public UserController(IUserService userService, IMapper mapper)
        {
            _userService = userService;
            _mapper = mapper;
        }
        [Route("GetUser/{id}")]
        [HttpGet]
        [AuthorizeFilter(nameof(Shared.Enums.Actions.View))]
        public ActionResult<BaseResponse<UserVM>> GetUser(long id)
        {
            try
            {
                var user =  _userService.Get(id);
                var result = _mapper.Map<UserVM>(user);
               
                return Ok(new BaseResponse<UserVM>(result));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }


        [Route("GetUsers")]
        [HttpGet]
        [AuthorizeFilter(nameof(Shared.Enums.Actions.View))]
        public ActionResult<BaseResponse<IEnumerable<UserVM>>> GetUsers()
        {
            try
            {
                var users = _userService.Get();
                // Select is lazy, so the mapping runs during response serialization after this
                // method returns. A mapping exception there falls outside this try block and does
                // not become a 400.
                var result = users.Select(entity => _mapper.Map<UserVM>(entity));
             
                return Ok(new BaseResponse<IEnumerable<UserVM>>(result));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }


        [Route("login")]
        [HttpPost]
        [AllowAnonymous]
        public ActionResult<BaseResponse<UserVM>> Login(LoginVM loginVM)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    // LoginVM is mapped to LoginDTO before the service sees it. The service
                    // returns the matching user, or null when the credentials fail.
                    var user = _userService.Login(_mapper.Map<LoginDTO>(loginVM));
                    if (user == null)
                    {

                    // A null user gets the NotFound code inside a 200 response, and the message
                    // does not say whether the email or the password was wrong.
                    return Ok(new BaseResponse<string>(System.Net.HttpStatusCode.NotFound, "Email or password is incorrect"));
                    }
                    var result = _mapper.Map<UserVM>(user);
                    return Ok(new BaseResponse<UserVM>(result));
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







        [Route("Register")]
        [HttpPost]
        [AuthorizeFilter(nameof(Shared.Enums.Actions.Add))]
        public ActionResult<BaseResponse<UserVM>> Register(UserRegisterVM user)
        {
            if (ModelState.IsValid)
            {

                try
                {
                    // Uniqueness is checked on the view model itself, before it is mapped to
                    // UserDTO.
                    if (_userService.checkIsUniqueUser(user))
                    {

                        var userDTO = _mapper.Map<UserDTO>(user);
                        var registeredUser = _userService.Register(userDTO);
                        var userVM = _mapper.Map<UserVM>(registeredUser);

                        return Ok(new BaseResponse<UserVM>(userVM));
                    }
                    else
                    {
                        // Same convention as a failed login: HTTP 200 with BadRequest in the body.
                        return Ok(new BaseResponse<string>(System.Net.HttpStatusCode.BadRequest, "There is user with the same Email"));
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







        [Route("UpdateUser")]
        [HttpPost]
        [AuthorizeFilter(nameof(Shared.Enums.Actions.Edit))]
        public ActionResult<BaseResponse<UserVM>> UpdateUser(UserInputModel userInputModel)
        {
            if (ModelState.IsValid)
            {

                try
                {

                    // The same uniqueness check as Register, applied to the update input model.
                    if (_userService.checkIsUniqueUser(userInputModel))
                    {

                        var userDTO = _mapper.Map<UserDTO>(userInputModel);
                        // Group is cleared after mapping, so whatever the mapper placed there is
                        // never passed to UpdateUser.
                        userDTO.Group = null;
                        // The response comes from the user the service returns, not from the
                        // submitted input.
                        var registeredUser = _userService.UpdateUser(userDTO);
                        var userVM = _mapper.Map<UserVM>(registeredUser);



                        return Ok(new BaseResponse<UserVM>(userVM));
                    }
                    else
                    {
                        return Ok(new BaseResponse<string>(System.Net.HttpStatusCode.BadRequest, "There is user with the same Email"));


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



        /// <summary>
        /// Id has no route placeholder and binds from the query string, for example POST
        /// api/User/DeleteUser?Id=7.
        /// </summary>
        [Route("DeleteUser")]
        [HttpPost]
        [AuthorizeFilter(nameof(Shared.Enums.Actions.Delete))]
        public ActionResult<BaseResponse<string>> DeleteUser(long Id)
        {
            try
            {

                _userService.DeleteUser(Id);
                return Ok(new BaseResponse<string>("Deleted Successfully"));

            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }














        [Route("GetCompanyUsers/{comId}")]
        [HttpGet]
        [AuthorizeFilter(nameof(Shared.Enums.Actions.View))]
        public ActionResult<BaseResponse<IEnumerable<UserVM>>> GetCompanyUsers(long comId)
        {
            try
            {
                var users = _userService.GetCompanyUsers(comId);
                // As in GetUsers, the mapping is deferred until serialization, after the try block
                // has been left.
                var result = users.Select(entity => _mapper.Map<UserVM>(entity));
                
                return Ok(new BaseResponse<IEnumerable<UserVM>>(result));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }





        /// <summary>
        /// Carries no AuthorizeFilter and no AllowAnonymous, and has no try/catch, so service
        /// exceptions reach the framework's error handling.
        /// </summary>
        [Route("RefreshToken")]
        [HttpPost]
        public ActionResult<BaseResponse<UserVM>> RefreshToken(RefreshTokenDTO refreshTokenDTO)
        {

            var user = _userService.RefreshToken(refreshTokenDTO);
            var result = _mapper.Map<UserVM>(user);
            // A null user from the service gives a bare 401 with no BaseResponse body; otherwise
            // the mapped user is returned.
            if (user == null)
            {
                return Unauthorized();
            }

            return Ok(new BaseResponse<UserVM>(result));
        }


    }

}

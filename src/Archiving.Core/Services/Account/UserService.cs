/*
 * Manages accounts and their tokens. Login and RefreshToken both end in IssueTokens, which stores
 * a new refresh token and its expiry on the user row before signing a one-hour access token, so
 * only the newest refresh token matches on a later refresh. TokenValidation holds the signing key
 * for both issuing and checking. The rest maps users to DTOs, hashes passwords on registration and
 * checks that emails are unique.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Archiving.Core.Common;
using Archiving.Core.Data;
using Archiving.Core.Data.Account;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.Models;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Account;
using Archiving.Core.Services.Search;
using AutoMapper;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Archiving.Core.Services.Account
{
    public class UserService : CrudService<User, UserDTO>, IUserService
    {
        private readonly IConfiguration _configuration;
        /// <summary>
        /// The same hasher hashes in Register and verifies in Login, each time given the user
        /// entity as PasswordHasher requires.
        /// </summary>
        private readonly PasswordHasher<User> _passwordHasher = new PasswordHasher<User>();

        public UserService(ArchivingContext context, IMapper mapper, IConfiguration configuration) : base(context, mapper)
        {
            _configuration = configuration;
        }

        public IEnumerable<UserDTO> Get() => GetAll();

        public IEnumerable<UserDTO> GetCompanyUsers(long companyId) =>
            _mapper.Map<List<UserDTO>>(_context.Users.Where(u => u.CompanyId == companyId).ToList());

        public UserDTO Login(LoginDTO loginDTO)
        {
            var user = _context.Users.FirstOrDefault(u => u.Email == loginDTO.Email);
            // An unknown email and a wrong password both return null. Any verification result
            // other than Failed, including a request to rehash, lets the user in.
            if (user == null || _passwordHasher.VerifyHashedPassword(user, user.PasswordHash, loginDTO.Password) == PasswordVerificationResult.Failed)
                return null;
            return IssueTokens(user);
        }

        // The parameters that the bearer scheme checks access tokens with: this API's signature.
        public static TokenValidationParameters TokenValidation(IConfiguration configuration) => new TokenValidationParameters
        {
            ValidateIssuer = false,
            ValidateAudience = false,
            IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(configuration["Jwt:Key"]))
        };

        // A valid pair: the refresh token kept on the user named by an access token of this API's signature, whose lifetime may have run out.
        public UserDTO RefreshToken(RefreshTokenDTO refreshTokenDTO)
        {
            var user = _context.Users.FirstOrDefault(u => u.RefreshToken == refreshTokenDTO.RefreshToken);
            if (user == null || user.RefreshTokenExpiryTime < DateTime.UtcNow)
                return null;
            // TokenValidation builds a new object on each call, so switching off the lifetime
            // check here leaves other callers' parameters untouched. An access token past its hour
            // still passes if its signature holds.
            var parameters = TokenValidation(_configuration);
            parameters.ValidateLifetime = false;
            var result = new JsonWebTokenHandler().ValidateTokenAsync(refreshTokenDTO.Token, parameters).Result;
            // The user id claim must equal the id of the user found by the refresh token, so a
            // refresh token cannot be paired with another user's access token.
            if (!result.IsValid || result.ClaimsIdentity.FindFirst(HttpHelper.UserIdClaim)?.Value != user.Id.ToString())
                return null;
            return IssueTokens(user);
        }

        private UserDTO IssueTokens(User user)
        {
            // 64 random bytes give an 88-character Base64 string. Storing it replaces the previous
            // token, so each refresh token matches only until the next issue.
            user.RefreshToken = Convert.ToBase64String(RandomNumberGenerator.GetBytes(64));
            user.RefreshTokenExpiryTime = DateTime.UtcNow.AddDays(7);
            _context.SaveChanges();
            var userDTO = _mapper.Map<UserDTO>(user);
            userDTO.RefreshToken = user.RefreshToken;
            // Carries the user, company and role ids as claims; RefreshToken later reads the user
            // id back. It is signed with HMAC-SHA256 using the UTF-8 bytes of the Jwt:Key setting.
            userDTO.Token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new[]
                {
                    new Claim(HttpHelper.UserIdClaim, user.Id.ToString()),
                    new Claim(HttpHelper.CompanyIdClaim, user.CompanyId.ToString()),
                    new Claim(HttpHelper.RoleIdClaim, user.RoleId.ToString())
                }),
                Expires = DateTime.UtcNow.AddHours(1),
                SigningCredentials = new SigningCredentials(TokenValidation(_configuration).IssuerSigningKey, SecurityAlgorithms.HmacSha256)
            });
            return userDTO;
        }

        /// <summary>
        /// Registration passes 0 as the id to skip, so any existing user with that email, other
        /// than one whose id is 0, makes the result false. The update overload skips the user's own
        /// row.
        /// </summary>
        public bool checkIsUniqueUser(UserRegisterVM user) => IsUniqueEmail(user.Email, 0);

        public bool checkIsUniqueUser(UserInputModel user) => IsUniqueEmail(user.Email, user.Id);

        private bool IsUniqueEmail(string email, long userId) => !_context.Users.Any(u => u.Email == email && u.Id != userId);

        public UserDTO Register(UserDTO userDTO)
        {
            var user = _mapper.Map<User>(userDTO);
            user.PasswordHash = _passwordHasher.HashPassword(user, userDTO.Password);
            _context.Users.Add(user);
            _context.SaveChanges();
            return _mapper.Map<UserDTO>(user);
        }

        public UserDTO UpdateUser(UserDTO userDTO)
        {
            // Mapping onto the tracked entity, rather than attaching a new one, lets change
            // tracking save only the properties the map alters.
            var user = _context.Users.Find(userDTO.Id);
            _mapper.Map(userDTO, user);
            _context.SaveChanges();
            return _mapper.Map<UserDTO>(user);
        }

        public void DeleteUser(long id) => Delete(id);

        public IEnumerable<UserDTO> GetAdvancedSearchResult(ICollection<SearchSetting> searchSettings) =>
            _mapper.Map<List<UserDTO>>(_context.Users.Where(ExpressionBuilder.Build<User>(searchSettings)).ToList());
    }
}

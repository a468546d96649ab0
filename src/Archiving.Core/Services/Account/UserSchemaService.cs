/*
 * Keeps the link rows between users and schemas. Reads for the signed-in user take the id from
 * IHttpHelper.CurrentUser and pass it to GetUserSchemasByUser, which loads the rows with their
 * Schema so callers can project it. UpdateSchemaPermissions replaces a user's rows wholesale.
 */
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Common.ICommon;
using Archiving.Core.Data;
using Archiving.Core.Data.Account;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.DTOs.Document;
using AutoMapper;
using Microsoft.EntityFrameworkCore;

namespace Archiving.Core.Services.Account
{
    public class UserSchemaService : CrudService<UserSchema, UserSchemaDTO>, IUserSchemaService
    {
        private readonly IHttpHelper _httpHelper;

        public UserSchemaService(ArchivingContext context, IMapper mapper, IHttpHelper httpHelper) : base(context, mapper)
        {
            _httpHelper = httpHelper;
        }

        public UserSchemaDTO CreateUserSchema(UserSchemaDTO userSchemaDTO) => Add(userSchemaDTO);

        public UserSchemaDTO UpdateUserSchema(UserSchemaDTO userSchemaDTO) => Update(userSchemaDTO);

        public UserSchemaDTO GetSchema(long id) => Get(id);

        public List<UserSchemaDTO> GetUserSchemas() => GetUserSchemasByUser(_httpHelper.CurrentUser.Id);

        /// <summary>
        /// Relies on the Schema that GetUserSchemasByUser includes; each link row yields one
        /// SchemaDTO.
        /// </summary>
        public List<SchemaDTO> GetAllUserSchemas() => GetUserSchemas().Select(userSchema => userSchema.Schema).ToList();

        public List<UserSchemaDTO> GetUserSchemasByUser(long userId) =>
            _mapper.Map<List<UserSchemaDTO>>(_context.UserSchemas.Include(u => u.Schema).Where(u => u.UserId == userId).ToList());

        // The user holds exactly the schemas given.
        public void UpdateSchemaPermissions(long userId, List<UserSchemaDTO> schemas)
        {
            // One SaveChanges call saves both the removal and the addition. An empty list leaves
            // the user with no schemas, and a schema listed twice is added twice.
            _context.UserSchemas.RemoveRange(_context.UserSchemas.Where(u => u.UserId == userId));
            _context.UserSchemas.AddRange(schemas.Select(s => new UserSchema { UserId = userId, SchemaId = s.SchemaId }));
            _context.SaveChanges();
        }
    }
}

/*
 * Abstract base that passes derived services the database context and AutoMapper mapper as
 * protected read-only fields.
 */
using Archiving.Core.Data;
using AutoMapper;

namespace Archiving.Core.Services
{
    public abstract class ServiceBase
    {
        protected readonly ArchivingContext _context;
        protected readonly IMapper _mapper;

        protected ServiceBase(ArchivingContext context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }
    }
}

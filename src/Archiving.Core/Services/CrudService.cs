/*
 * Provides generic add, read, update and delete over one entity set, translating between entity
 * and DTO with AutoMapper in both directions. Each write saves at once.
 */
using System.Collections.Generic;
using System.Linq;
using Archiving.Core.Data;
using AutoMapper;

namespace Archiving.Core.Services
{
    // The plain add, read, update and delete that several services share over one entity.
    public abstract class CrudService<TEntity, TDto> : ServiceBase where TEntity : BaseEntity
    {
        protected CrudService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        public TDto Add(TDto dto)
        {
            var entity = _mapper.Map<TEntity>(dto);
            _context.Add(entity);
            _context.SaveChanges();
            // Mapped back after saving, so values set during the save reach the caller.
            return _mapper.Map<TDto>(entity);
        }

        public TDto Update(TDto dto)
        {
            var entity = _mapper.Map<TEntity>(dto);
            // Update on a detached entity marks every property as modified, so any property the
            // DTO does not map is written with its default.
            _context.Update(entity);
            _context.SaveChanges();
            return _mapper.Map<TDto>(entity);
        }

        public TDto Get(long id) => _mapper.Map<TDto>(_context.Set<TEntity>().Find(id));

        public IEnumerable<TDto> GetAll() => _mapper.Map<List<TDto>>(_context.Set<TEntity>().ToList());

        public virtual TDto Delete(long id)
        {
            var entity = _context.Set<TEntity>().Find(id);
            _context.Remove(entity);
            _context.SaveChanges();
            return _mapper.Map<TDto>(entity);
        }
    }
}

/*
 * Base class that gives each entity deriving from it a long Id key.
 */
namespace Archiving.Core.Data
{
    public class BaseEntity
    {
        public long Id { get; set; }
    }
}

/*
 * Search carriers: a single name/value pair for a simple search, and a named result set that is
 * generic in its document type.
 */
using System.Collections.Generic;

namespace Archiving.Core.DataModels.DTOs.Search
{
    public class DocumentSimpleSearchDTO
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class DocumentQueryDataDTO<T>
    {
        public string Name { get; set; }
        public List<T> Documents { get; set; }
    }
}

/*
 * Search input and output at the API edge: a name/value pair for a simple search, and a named list
 * of documents returned for a query.
 */
using System.Collections.Generic;
using Archiving.Core.DataModels.ViewModels.Document;

namespace Archiving.Core.DataModels.ViewModels.Search
{
    public class DocumentSimpleSearchVM
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class DocumentQueryDataVM
    {
        public string Name { get; set; }
        /// <summary>
        /// Filled from DocumentQueryDataDTO&lt;DocumentInfo&gt;, with each entity mapped directly
        /// into a DocumentVM.
        /// </summary>
        public List<DocumentVM> Documents { get; set; }
    }
}

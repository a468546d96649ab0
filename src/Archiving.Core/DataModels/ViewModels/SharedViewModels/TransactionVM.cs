/*
 * Outgoing copy of TransactionDTO; it carries the acting user's name and the action as text.
 */
using System;

namespace Archiving.Core.DataModels.ViewModels.SharedViewModels
{
    public class TransactionVM
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public string UserName { get; set; }
        public long DocumentId { get; set; }
        public string DocumentName { get; set; }
        public string Action { get; set; }
        public DateTime Date { get; set; }
    }
}

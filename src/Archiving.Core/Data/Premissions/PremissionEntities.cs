/*
 * Per-user grants on one directory or one document. Each row keeps all granted permission names in
 * a single string, which MappingProfile splits on commas into a list and joins back the same way.
 */
using Archiving.Core.Data.Account;
using Archiving.Core.Data.DirectoryManagement;
using Archiving.Core.Data.Document;

namespace Archiving.Core.Data.Premissions
{
    public class UserDirectory : BaseEntity
    {
        public long UserId { get; set; }
        public User User { get; set; }
        public long DirectoryId { get; set; }
        public ArchiveDirectory Directory { get; set; }
        public string Premissions { get; set; }
    }

    public class UserDocument : BaseEntity
    {
        public long UserId { get; set; }
        public User User { get; set; }
        public long DocumentId { get; set; }
        public DocumentInfo Document { get; set; }
        public string Premissions { get; set; }
    }
}

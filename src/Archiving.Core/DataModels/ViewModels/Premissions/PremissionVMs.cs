/*
 * View-side permission shapes that carry permission names as lists. The per-user ones map both
 * ways with their DTOs, and the group one maps only from view model to DTO.
 */
using System.Collections.Generic;

namespace Archiving.Core.DataModels.ViewModels.Premissions
{
    public class UserDirectoryVM
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long DirectoryId { get; set; }
        public List<string> Premissions { get; set; }
    }

    public class UserDocumentVM
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long DocumentId { get; set; }
        public List<string> Premissions { get; set; }
    }

    public class DirectoryGroupPremissionsVM
    {
        public long GroupId { get; set; }
        public long DirectoryId { get; set; }
        public List<string> Premissions { get; set; }
    }
}

/*
 * List-form permission carriers: per-user grants on a directory or on a document, plus a
 * group-level grant on a directory. Each Premissions list comes from the comma-separated string
 * stored on the matching entity.
 */
using System.Collections.Generic;

namespace Archiving.Core.DataModels.DTOs.Premissions
{
    public class UserDirectoryDTO
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long DirectoryId { get; set; }
        public List<string> Premissions { get; set; }
    }

    public class UserDocumentDTO
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long DocumentId { get; set; }
        public List<string> Premissions { get; set; }
    }

    /// <summary>
    /// Names a group instead of a user and, unlike the per-user DTOs, has no Id of its own.
    /// </summary>
    public class DirectoryGroupPremissionsDTO
    {
        public long GroupId { get; set; }
        public long DirectoryId { get; set; }
        public List<string> Premissions { get; set; }
    }
}

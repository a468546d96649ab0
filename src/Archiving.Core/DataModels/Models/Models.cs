/*
 * Plain service-side models: user input without a password, a bare user-to-schema link, and a
 * stream bundled with what is needed to send it back as a file.
 */
using System.IO;

namespace Archiving.Core.DataModels.Models
{
    public class UserInputModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public long CompanyId { get; set; }
        public long RoleId { get; set; }
        public long? GroupId { get; set; }
    }

    public class UserSchemaModel
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long SchemaId { get; set; }
    }

    /// <summary>
    /// Carries an open Stream together with its content type and file name, so a caller can return
    /// the file in one piece.
    /// </summary>
    public class StreamModel
    {
        public Stream Stream { get; set; }
        public string ContentType { get; set; }
        public string FileName { get; set; }
    }
}

/*
 * Entity Framework Core context for the archive. It exposes the tables, sets the delete rules for
 * users and directory trees, and hides trashed documents from queries. It also maps directories
 * and documents onto folders and files on disk. A directory's folder is found by walking
 * ParentDirectoryId links up to the root and then prefixing the company's MainDirectoryPath, so
 * every path helper reads the database and must run while the rows it walks still exist.
 * GrantDirectory saves at once, while AddTransaction only queues a row for the caller's next save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Archiving.Core.Data.Account;
using Archiving.Core.Data.DirectoryManagement;
using Archiving.Core.Data.Document;
using Archiving.Core.Data.Premissions;
using Archiving.Core.Data.Search;
using Archiving.Shared.Enums;
using Microsoft.EntityFrameworkCore;

namespace Archiving.Core.Data
{
    public class ArchivingContext : DbContext
    {
        public ArchivingContext(DbContextOptions<ArchivingContext> options) : base(options) { }

        public DbSet<Company> Companies { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<Role> Roles { get; set; }
        public DbSet<Group> Groups { get; set; }
        public DbSet<PageAction> PageActions { get; set; }
        public DbSet<Permission> Permissions { get; set; }
        public DbSet<UserSchema> UserSchemas { get; set; }
        public DbSet<ArchiveDirectory> Directories { get; set; }
        public DbSet<DirectorySchema> DirectorySchemas { get; set; }
        public DbSet<UserDirectory> UserDirectories { get; set; }
        public DbSet<UserDocument> UserDocuments { get; set; }
        public DbSet<DocumentInfo> Documents { get; set; }
        public DbSet<Schema> Schemas { get; set; }
        public DbSet<SchemaCategory> SchemaCategories { get; set; }
        public DbSet<MetaData> MetaData { get; set; }
        public DbSet<DocumentExtension> DocumentExtensions { get; set; }
        public DbSet<Transaction> Transactions { get; set; }
        public DbSet<Query> Queries { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Restrict makes deleting a role fail while any user still references it; the role
            // keeps no collection of its users.
            modelBuilder.Entity<User>().HasOne(u => u.Role).WithMany().OnDelete(DeleteBehavior.Restrict);
            // Deleting a group clears GroupId on its users instead of deleting them.
            modelBuilder.Entity<User>().HasOne(u => u.Group).WithMany(g => g.Users).OnDelete(DeleteBehavior.SetNull);
            // Removing a directory cascades to its child directories, so one Remove deletes the
            // rows of a whole subtree.
            modelBuilder.Entity<ArchiveDirectory>().HasOne(d => d.ParentDirectory).WithMany(d => d.ChildDirectories).OnDelete(DeleteBehavior.Cascade);
            // Documents with IsDeleted set are left out of queries through Documents unless
            // IgnoreQueryFilters is used.
            modelBuilder.Entity<DocumentInfo>().HasQueryFilter(d => !d.IsDeleted);
        }

        // The directory's folder relative to its company's MainDirectoryPath: the names from the root down.
        public string DirectoryPath(long? directoryId)
        {
            // The names are collected from the leaf upward, each inserted at the front; e.g. C
            // under B under root A gives A, B, C, combined as A/B/C with the platform separator.
            var names = new List<string>();
            // The walk ends when Find returns null, above the top directory.
            for (var directory = Directories.Find(directoryId); directory != null; directory = Directories.Find(directory.ParentDirectoryId))
                names.Insert(0, directory.Name);
            return Path.Combine(names.ToArray());
        }

        /// <summary>
        /// Find returns null for an unknown directory id, so the CompanyId access throws for such
        /// an id.
        /// </summary>
        public string FullDirectoryPath(long directoryId) =>
            Path.Combine(Companies.Find(Directories.Find(directoryId).CompanyId).MainDirectoryPath, DirectoryPath(directoryId));

        /// <summary>
        /// Name is also the file name on disk, so changing DirectoryId or Name changes this path;
        /// callers read it before and after such a change to move the file.
        /// </summary>
        public string FullDocumentPath(DocumentInfo document) => Path.Combine(FullDirectoryPath(document.DirectoryId), document.Name);

        // A name is one entry of its folder: the segments of a path before it are dropped, and "." or ".." is refused.
        public static string EntryName(string name)
        {
            // Only the text after the last directory separator is kept, e.g. "a/b/report.pdf"
            // becomes "report.pdf".
            var entry = Path.GetFileName(name);
            return entry == "." || entry == ".." ? throw new ArgumentException($"'{name}' names no entry of a folder.") : entry;
        }

        // Sets the names that the user is granted on the directory; with none, the user no longer holds it.
        public UserDirectory GrantDirectory(long userId, long directoryId, string premissions)
        {
            // An existing row for the pair is reused, so granting twice updates it instead of
            // adding a second row.
            var userDirectory = UserDirectories.FirstOrDefault(u => u.UserId == userId && u.DirectoryId == directoryId);
            if (userDirectory == null)
                UserDirectories.Add(userDirectory = new UserDirectory { UserId = userId, DirectoryId = directoryId });
            userDirectory.Premissions = premissions;
            // Null or empty permissions remove the row; a row added just above is detached again
            // by Remove, so nothing is inserted.
            if (string.IsNullOrEmpty(premissions))
                UserDirectories.Remove(userDirectory);
            // Saves immediately, so the grant is written even if the caller fails later; for empty
            // permissions the returned object is the removed row.
            SaveChanges();
            return userDirectory;
        }

        /// <summary>
        /// Only queues the row. Because DocumentId is copied here, a new document must be saved
        /// first to have its Id, which is why Copy and UploadDocuments save before adding
        /// transactions.
        /// </summary>
        public void AddTransaction(long userId, DocumentInfo document, TransactionActions action) =>
            Transactions.Add(new Transaction { UserId = userId, CompanyId = document.CompanyId, DocumentId = document.Id, DocumentName = document.Name, Action = action, Date = DateTime.UtcNow });
    }
}

/*
 * Uploads, renames, lists and permanently deletes documents. An upload writes each file into its
 * directory's folder, then saves the rows in two steps so the Upload transactions can carry the
 * new Ids. A rename moves the file to the path built from the new name. A user's documents are
 * those with a UserDocument row for that user, the same rule DirectoryService uses for
 * directories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Archiving.Core.Common.ICommon;
using Archiving.Core.Data;
using Archiving.Core.Data.Document;
using Archiving.Core.Data.Premissions;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Shared.Enums;
using AutoMapper;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace Archiving.Core.Services.Document
{
    public class DocumentService : ServiceBase, IDocumentService
    {
        private readonly IHttpHelper _httpHelper;

        public DocumentService(ArchivingContext context, IMapper mapper, IHttpHelper httpHelper) : base(context, mapper)
        {
            _httpHelper = httpHelper;
        }

        // Each file is saved in the folder of the directory named by location, replacing the document of that name there; the uploader is granted every document permission.
        public async Task<List<DocumentDTO>> UploadDocuments(string acquisitionType, string location, IFormFileCollection files)
        {
            var user = _httpHelper.CurrentUser;
            // location is a directory Id as text; long.Parse throws on anything else.
            var directoryId = long.Parse(location);
            // Resolved once, because every file goes into the same folder.
            var folder = _context.FullDirectoryPath(directoryId);
            var documents = new List<DocumentInfo>();
            foreach (var file in files)
            {
                // Only the last path segment of the client's file name is used.
                var name = ArchivingContext.EntryName(file.FileName);
                // Rows of the same name in this directory are removed so the upload replaces them,
                // and File.Create below overwrites the file. Trashed rows are hidden by the filter
                // and stay.
                _context.Documents.RemoveRange(_context.Documents.Where(d => d.DirectoryId == directoryId && d.Name == name));
                // The stream is disposed before the next file, so each file is complete on disk
                // before the rows are saved.
                using (var stream = File.Create(Path.Combine(folder, name)))
                    await file.CopyToAsync(stream);
                // Extension includes the dot, e.g. "report.pdf" gives ".pdf"; Size is the uploaded
                // length in bytes.
                documents.Add(new DocumentInfo
                {
                    Name = name,
                    Extension = Path.GetExtension(name),
                    Size = file.Length,
                    AcquisitionType = acquisitionType,
                    CreatedDate = DateTime.UtcNow,
                    CompanyId = user.CompanyId,
                    DirectoryId = directoryId,
                    UserDocuments = new List<UserDocument> { new UserDocument { UserId = user.Id, Premissions = DocumentActionsService.AllPremissions } }
                });
            }
            _context.Documents.AddRange(documents);
            // The first save assigns Ids, which AddTransaction copies into each Upload transaction
            // written by the second save.
            await _context.SaveChangesAsync();
            documents.ForEach(document => _context.AddTransaction(user.Id, document, TransactionActions.Upload));
            await _context.SaveChangesAsync();
            return _mapper.Map<List<DocumentDTO>>(documents);
        }

        // Name, schema and metadata; a new name renames the file.
        public async Task<DocumentDTO> UpdateDocument(DocumentDTO documentDTO)
        {
            // First throws for an unknown or trashed id; MetaData is loaded so it can be replaced.
            var document = _context.Documents.Include(d => d.MetaData).First(d => d.Id == documentDTO.Id);
            var oldPath = _context.FullDocumentPath(document);
            document.Name = ArchivingContext.EntryName(documentDTO.Name);
            // Extension follows the new name, so renaming report.pdf to report.txt makes it .txt.
            document.Extension = Path.GetExtension(document.Name);
            document.SchemaId = documentDTO.SchemaId;
            // A null MetaData list keeps the existing entries; any list, even an empty one,
            // replaces them all.
            if (documentDTO.MetaData != null)
            {
                _context.MetaData.RemoveRange(document.MetaData);
                document.MetaData = documentDTO.MetaData.Select(m => new MetaData { Name = m.Name, Value = m.Value, IsHotKey = m.IsHotKey }).ToList();
            }
            // The old path was read before the rename; the file moves before the rows are saved.
            File.Move(oldPath, _context.FullDocumentPath(document));
            _context.AddTransaction(_httpHelper.CurrentUser.Id, document, TransactionActions.Update);
            await _context.SaveChangesAsync();
            return _mapper.Map<DocumentDTO>(document);
        }

        public IEnumerable<DocumentInfo> GetUserDocumentList() => UserDocuments(_httpHelper.CurrentUser.Id).ToList();

        /// <summary>
        /// Access follows UserDocument rows, and the query filter also keeps trashed documents out.
        /// </summary>
        private IQueryable<DocumentInfo> UserDocuments(long userId) => _context.Documents.Where(d => d.UserDocuments.Any(u => u.UserId == userId));

        public DocumentDTO GetById(long id) => _mapper.Map<DocumentDTO>(_context.Documents.Include(d => d.MetaData).FirstOrDefault(d => d.Id == id));

        public List<UserDTO> GetDocumentUsers(long documentId) =>
            _mapper.Map<List<UserDTO>>(_context.UserDocuments.Where(u => u.DocumentId == documentId).Select(u => u.User).ToList());

        /// <summary>
        /// Contains is a substring match on the name, limited to the user's documents.
        /// </summary>
        public List<DocumentDTO> GetDocumentByName(string documentName, long userId) =>
            _mapper.Map<List<DocumentDTO>>(UserDocuments(userId).Where(d => d.Name.Contains(documentName)).ToList());

        public DocumentDTO DeleteDocument(long documentId)
        {
            // IgnoreQueryFilters lets trashed documents be found, so they can be deleted for good.
            var document = _context.Documents.IgnoreQueryFilters().First(d => d.Id == documentId);
            // The file is deleted before the row; File.Delete does nothing when the file is
            // already gone.
            File.Delete(_context.FullDocumentPath(document));
            _context.Documents.Remove(document);
            // The removed entity still holds its Id and name, which the Delete transaction copies.
            _context.AddTransaction(_httpHelper.CurrentUser.Id, document, TransactionActions.Delete);
            _context.SaveChanges();
            return _mapper.Map<DocumentDTO>(document);
        }
    }
}

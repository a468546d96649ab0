/*
 * Moves, copies, trashes and downloads documents, keeping files on disk, document rows and the
 * audit Transactions in step. Move and copy go through one Transfer routine whose flags come from
 * the six public methods. A clash returns the existing document marked AlreadyExists, and a repeat
 * call with a new name or overwrite resolves it. The static Copy is shared with directory copying,
 * which passes its own context and user id. Each action queues its Transaction through
 * AddTransaction before the save that writes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Archiving.Core.Common.ICommon;
using Archiving.Core.Data;
using Archiving.Core.Data.Document;
using Archiving.Core.Data.Premissions;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.Models;
using Archiving.Shared.Enums;
using AutoMapper;
using Microsoft.AspNetCore.StaticFiles;

namespace Archiving.Core.Services.Document
{
    public class DocumentActionsService : ServiceBase, IDocumentActionsService
    {
        /// <summary>
        /// Comma-joined names of every DocumentPremissions member, stored on the UserDocument of an
        /// uploader or copier.
        /// </summary>
        public static readonly string AllPremissions = string.Join(",", Enum.GetNames<DocumentPremissions>());
        private readonly IHttpHelper _httpHelper;

        public DocumentActionsService(ArchivingContext context, IMapper mapper, IHttpHelper httpHelper) : base(context, mapper)
        {
            _httpHelper = httpHelper;
        }

        public DocumentDTO MoveDocument(MoveDocumentDTO dto) => Transfer(dto, false, null, false);

        public DocumentDTO CopyDocument(MoveDocumentDTO dto) => Transfer(dto, true, null, false);

        public DocumentDTO ConfirmMoveDocumentByNewName(MoveDocumentDTO dto) => Transfer(dto, false, dto.NewName, false);

        public DocumentDTO ConfirmOverrideMoveDocument(MoveDocumentDTO dto) => Transfer(dto, false, null, true);

        public DocumentDTO ConfirmCopyDocumentByNewName(MoveDocumentDTO dto) => Transfer(dto, true, dto.NewName, false);

        public DocumentDTO ConfirmOverrideCopyDocument(MoveDocumentDTO dto) => Transfer(dto, true, null, true);

        // Where the destination already holds the name, nothing changes unless overwrite replaces another document than the source: the answer is that document, marked.
        private DocumentDTO Transfer(MoveDocumentDTO dto, bool copy, string newName, bool overwrite)
        {
            var document = _context.Documents.Find(dto.DocumentId);
            var name = ArchivingContext.EntryName(newName ?? document.Name);
            // Trashed documents are hidden by the query filter and never clash. A move excludes
            // the document itself; a copy does not, so copying into its own directory under its
            // own name clashes.
            var existing = _context.Documents.FirstOrDefault(d => d.DirectoryId == dto.DestinationDirectoryId && d.Name == name && (copy || d.Id != document.Id));
            if (existing != null)
            {
                // The source itself can clash only when it is copied into its own directory under
                // its own name, and it is never overwritten.
                if (!overwrite || existing.Id == document.Id)
                {
                    var clash = _mapper.Map<DocumentDTO>(existing);
                    clash.AlreadyExists = true;
                    return clash;
                }
                // Only the row is removed here; the file of that name is replaced by the following
                // File.Move or File.Copy, both called with overwrite set.
                _context.Documents.Remove(existing);
            }
            var userId = _httpHelper.CurrentUser.Id;
            if (copy)
                return _mapper.Map<DocumentDTO>(Copy(_context, document, dto.DestinationDirectoryId, name, userId));
            // Read before DirectoryId and Name change; afterwards FullDocumentPath gives the
            // destination.
            var source = _context.FullDocumentPath(document);
            document.DirectoryId = dto.DestinationDirectoryId;
            document.Name = name;
            File.Move(source, _context.FullDocumentPath(document), true);
            _context.AddTransaction(userId, document, TransactionActions.Move);
            // One save writes the moved row, any removed clash and the Move transaction together.
            _context.SaveChanges();
            return _mapper.Map<DocumentDTO>(document);
        }

        // A new document with the source's file, granted to the user who copies it.
        public static DocumentInfo Copy(ArchivingContext context, DocumentInfo source, long directoryId, string name, long userId)
        {
            // Only the listed fields come from the source, so the copy starts without metadata and
            // with a grant for the copier alone.
            var copy = new DocumentInfo
            {
                Name = name,
                Extension = source.Extension,
                Size = source.Size,
                AcquisitionType = source.AcquisitionType,
                CreatedDate = DateTime.UtcNow,
                CompanyId = source.CompanyId,
                DirectoryId = directoryId,
                SchemaId = source.SchemaId,
                UserDocuments = new List<UserDocument> { new UserDocument { UserId = userId, Premissions = AllPremissions } }
            };
            // The file is copied before the row is added, to the path built from the new directory
            // and name.
            File.Copy(context.FullDocumentPath(source), context.FullDocumentPath(copy), true);
            context.Documents.Add(copy);
            // Saved before AddTransaction so the transaction gets the copy's generated Id; the
            // second save writes the transaction.
            context.SaveChanges();
            context.AddTransaction(userId, copy, TransactionActions.Copy);
            context.SaveChanges();
            return copy;
        }

        public DocumentDTO SendDocumentToTrash(RemoveDocumentDTO dto)
        {
            var document = _context.Documents.Find(dto.DocumentId);
            // Trash only sets the flag: the file and row stay, and the query filter hides the
            // document afterwards. DocumentService.DeleteDocument ignores the filter to remove it
            // for good.
            document.IsDeleted = true;
            _context.AddTransaction(_httpHelper.CurrentUser.Id, document, TransactionActions.Trash);
            _context.SaveChanges();
            return _mapper.Map<DocumentDTO>(document);
        }

        public async Task<StreamModel> Download(long fileId)
        {
            var document = _context.Documents.Find(fileId);
            // The whole file is read into memory before the Download transaction is recorded.
            var content = await File.ReadAllBytesAsync(_context.FullDocumentPath(document));
            _context.AddTransaction(_httpHelper.CurrentUser.Id, document, TransactionActions.Download);
            await _context.SaveChangesAsync();
            // The content type follows the file name's extension, e.g. .pdf gives application/pdf;
            // unknown extensions fall back to a generic binary type.
            if (!new FileExtensionContentTypeProvider().TryGetContentType(document.Name, out var contentType))
                contentType = "application/octet-stream";
            return new StreamModel { Stream = new MemoryStream(content), ContentType = contentType, FileName = document.Name };
        }

        public async Task<byte[]> DownloadMultiFiles(long[] filesId)
        {
            // The archive is told to leave the stream open, so its bytes can still be read after
            // the archive is disposed, and disposing it completes the zip.
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                // Unknown or trashed ids are skipped; a repeated id yields one entry, since each
                // row is returned once.
                foreach (var document in _context.Documents.Where(d => filesId.Contains(d.Id)).ToList())
                {
                    archive.CreateEntryFromFile(_context.FullDocumentPath(document), document.Name);
                    _context.AddTransaction(_httpHelper.CurrentUser.Id, document, TransactionActions.Download);
                }
            }
            // One save writes a Download transaction for each file put in the zip.
            await _context.SaveChangesAsync();
            return zip.ToArray();
        }
    }
}

/*
 * Serves document downloads. One action reads a file by a relative path under the caller's company
 * main directory and refuses paths that resolve outside it. The other actions pass an id or a set
 * of ids to the document actions service, which returns a single file or a zip of several. Every
 * action needs the Download permission through AuthorizeFilter.
 */
using Archiving.Core.Common.ICommon;
using Archiving.Core.Services.Document;
using AutoMapper;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using System;
using System.IO;
using System.Threading.Tasks;
using Archiving.Presentation.APIs.Filters;
using Microsoft.AspNetCore.StaticFiles;
using Archiving.Core.Services.Account;

namespace Archiving.Presentation.APIs.Controllers.Document
{
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("CorsPolicy")]
    public class ActionsController : ControllerBase
    {
        IDocumentActionsService _documentActionsService;
        IHttpHelper _httpHelper;
        ICompanyService _companyService;



        public ActionsController(ICompanyService companyService,IDocumentActionsService documentActionsService, IHttpHelper httpHelper)
        {
            _documentActionsService = documentActionsService;
            _httpHelper = httpHelper;
            _companyService = companyService;
        }


        [HttpGet]
        [Route("download")]
        [AuthorizeFilter("Download")]
        public async Task<IActionResult> Download([FromQuery] string file)
        {

            var currentUserCompanyDTO = _companyService.GetCompany(_httpHelper.CurrentUser.CompanyId);
            string filePath = Path.Combine(currentUserCompanyDTO.MainDirectoryPath, file);
            // Resolves the root and forces exactly one trailing separator so the prefix test
            // matches whole folder names; without it a root of C:\data would also accept
            // C:\database\x.
            string rootPath = Path.GetFullPath(currentUserCompanyDTO.MainDirectoryPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath collapses .. segments, so a file value such as ..\other\a.pdf resolves
            // outside the root and gets 404; an absolute file value makes Path.Combine return it
            // unchanged, and this test also turns that away.
            if (!Path.GetFullPath(filePath).StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
                return NotFound();
            if (!System.IO.File.Exists(filePath))
                return NotFound();
            var memory = new MemoryStream();
            using (var stream = new FileStream(filePath, FileMode.Open))
            {
                await stream.CopyToAsync(memory);
            }
            // Rewinds after copying; otherwise the response would be read from the end and send an
            // empty body.
            memory.Position = 0;
            return File(memory, GetContentType(filePath), file);
        }


        [HttpGet]
        [Route("downloadById")]
        [AuthorizeFilter("Download")]
        public async Task<IActionResult> Download(long fileId)
        {

            var streamModel = await _documentActionsService.Download(fileId);
            return File(streamModel.Stream, streamModel.ContentType, streamModel.FileName);

        }

        [HttpPost]
        [Route("downloadMultiFiles")]
        [AuthorizeFilter("Download")]
        public async Task<IActionResult> DownloadMultiFiles(long[] filesId)
        {

            var fileContent = await _documentActionsService.DownloadMultiFiles(filesId);
            return File(fileContent, "application/zip", "files.zip");

        }

        private string GetContentType(string path)
        {
            var provider = new FileExtensionContentTypeProvider();
            string contentType;
            // The type is chosen by extension: report.pdf maps to application/pdf, while an
            // unknown one such as data.xyz falls back to the generic binary type.
            if (!provider.TryGetContentType(path, out contentType))
            {
                contentType = "application/octet-stream";
            }
            return contentType;
        }
    }
}

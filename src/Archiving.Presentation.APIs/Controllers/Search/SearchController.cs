/*
 * Runs user and document searches under api/Search. The advanced searches pass the posted
 * SearchSetting collection straight to the user or document advanced-search service. Simple search
 * first maps its criteria view models to DTOs. In each case the resulting DTOs are mapped to view
 * models and returned without a BaseResponse wrapper. GetQueryWithExecution passes a query id to
 * GetDocumentsForQuery and returns the mapped DocumentQueryDataVM.
 */
using Archiving.Core.Data.Document;
using Archiving.Core.DataModels.DTOs.Account;
using Archiving.Core.DataModels.DTOs.Document;
using Archiving.Core.DataModels.DTOs.Search;
using Archiving.Core.DataModels.SharedModels;
using Archiving.Core.DataModels.ViewModels.Account;
using Archiving.Core.DataModels.ViewModels.Document;
using Archiving.Core.DataModels.ViewModels.Search;
using Archiving.Core.Services.Account;
using Archiving.Core.Services.Search;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using Archiving.Presentation.APIs.Filters;

namespace Archiving.Presentation.APIs.Controllers.Search
{
    [Route("api/[controller]")]
    [ApiController]
    [AuthorizeFilter("View")]
    public class SearchController : ControllerBase
    {
        IUserService _userService;
        IDocumentSimpleSearchService _documentSimpleSearchService;
        IDocumentAdvancedSearchService _documentAdvancedSearchService;
        private readonly IMapper _mapper;

        public SearchController(IUserService userService, IMapper mapper,
            IDocumentSimpleSearchService documentSimpleSearchService, IDocumentAdvancedSearchService documentAdvancedSearchService
            )
        {
            _userService = userService;
            _documentSimpleSearchService = documentSimpleSearchService;
            _documentAdvancedSearchService = documentAdvancedSearchService;
            _mapper = mapper;
        }

        [HttpPost]
        [Route("AdvancedSearchForUsers")]
        public ActionResult AdvancedSearchForUsers(ICollection<SearchSetting> SearchSettings)
        {
            // SearchSetting is passed on as-is with no mapping, so the service receives exactly
            // the objects bound from the request body.
            IEnumerable<UserDTO> users = _userService.GetAdvancedSearchResult(SearchSettings);
            IEnumerable<UserVM> result = _mapper.Map<IEnumerable<UserVM>>(users);
            return Ok(result);
        }

        [HttpPost]
        [Route("AdvancedSearchForDocuments")]
        public ActionResult<IEnumerable<DocumentVM>> AdvancedSearchForDocuments(ICollection<SearchSetting> SearchSettings)
        {
            IEnumerable<DocumentDTO> documents = _documentAdvancedSearchService.GetAdvancedSearchResult(SearchSettings);
            IEnumerable<DocumentVM> result = _mapper.Map<IEnumerable<DocumentVM>>(documents);
            return Ok(result);
        }

        [HttpPost]
        [Route("SimpleSearchForDocuments")]
        public ActionResult<IEnumerable<DocumentVM>> SimpleSearchForDocuments(ICollection<DocumentSimpleSearchVM> simpleSearchCriteria)
        {
            ICollection<DocumentSimpleSearchDTO> documentSimpleSearchDTOs = _mapper.Map<ICollection<DocumentSimpleSearchDTO>>(simpleSearchCriteria);
            IEnumerable<DocumentDTO> documents = _documentSimpleSearchService.GetBySimpleSearch(documentSimpleSearchDTOs);
            IEnumerable<DocumentVM> documentVMs = _mapper.Map<IEnumerable<DocumentVM>>(documents);
            return Ok(documentVMs);
        }

        [HttpGet]
        [Route("GetQueryWithExecution")]
        public ActionResult<DocumentQueryDataVM> GetQueryWithExecution(long queryId)
        {
            // The DTO is generic over DocumentInfo, a data-layer type, and the mapper converts it
            // into the non-generic DocumentQueryDataVM.
            DocumentQueryDataDTO<DocumentInfo> documentQueryDataDTO = _documentAdvancedSearchService.GetDocumentsForQuery(queryId);
            DocumentQueryDataVM documentQueryDataVM = _mapper.Map<DocumentQueryDataVM>(documentQueryDataDTO);
            return Ok(documentQueryDataVM);
        }
    }
}

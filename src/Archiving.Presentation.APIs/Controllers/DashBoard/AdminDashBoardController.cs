/*
 * Serves the company's recent transactions for the admin dashboard. The service result is mapped
 * to TransactionVM and returned as a bare list, and the CorsPolicy CORS policy applies to the
 * whole controller. There is no try/catch or BaseResponse wrapper here, so exceptions pass through
 * to the framework's own error handling.
 */
using System.Collections.Generic;
using Archiving.Core.DataModels.ViewModels.DashBoard;
using Archiving.Core.DataModels.ViewModels.SharedViewModels;
using Archiving.Core.Services.DashBoard;
using AutoMapper;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;

namespace Archiving.Presentation.APIs.Controllers.DashBoard
{
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("CorsPolicy")]
    public class AdminDashBoardController : ControllerBase
    {

        private readonly IMapper _mapper;
        IAdminDashBoardService _adminDashBoardService;
        public AdminDashBoardController(IMapper mapper, IAdminDashBoardService adminDashBoardService)
        {
            _mapper = mapper;
            _adminDashBoardService = adminDashBoardService;
        }

     

        

        [HttpGet]
        [Route("getCompanyRecentTransactions")]
        public List<TransactionVM> getCompanyRecentTransactions()
        {
            // No company or user argument is passed, so the service alone decides whose
            // transactions come back.
            var transactions = _adminDashBoardService.getCompanyRecentTransactions();
            var mappedT = _mapper.Map<List<TransactionVM>>(transactions);

            return mappedT;
        }
    }
}

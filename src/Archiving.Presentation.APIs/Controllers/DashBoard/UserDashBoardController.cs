/*
 * Feeds a user dashboard through three read endpoints: summary statistics for a requested period,
 * recent transactions, and chart data. Each endpoint makes one IUserDashBoardService call, maps
 * the result with AutoMapper to a view model named by its fully qualified type, and returns it
 * without a BaseResponse wrapper. None of them catch exceptions, and CorsPolicy applies to all
 * three.
 */
using System.Collections.Generic;
using Archiving.Core.Services.DashBoard;
using AutoMapper;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;

namespace Archiving.Presentation.APIs.Controllers.DashBoard
{
    [Route("api/[controller]")]
    [ApiController]
    [EnableCors("CorsPolicy")]
    public class UserDashBoardController : ControllerBase
    {


        private readonly IMapper _mapper;
        IUserDashBoardService _userDashBoardService;
        public UserDashBoardController(IMapper mapper, IUserDashBoardService userDashBoardService)
        {
            _mapper = mapper;
            _userDashBoardService = userDashBoardService;
        }

        [HttpGet]
        [Route("getUserDashBoardStatistics")]
        public Core.DataModels.ViewModels.DashBoard.UserDashBoardVM getUserDashBoardStatistics(string periond)
        {
            // The periond query-string value goes to the service unchanged, with no validation
            // here, so the values it accepts are whatever the service understands.
            var userDashBoard = _userDashBoardService.GetUserDashBoardStatistics(periond);
            var mappedDashBoard = _mapper.Map<Core.DataModels.ViewModels.DashBoard.UserDashBoardVM>(userDashBoard);
            return mappedDashBoard;
        }

        [HttpGet]
        [Route("getUserRecentTransactions")]
        public List<Core.DataModels.ViewModels.SharedViewModels.TransactionVM> getUserRecentTransactions()
        {
            // No user id is passed, so the service determines whose transactions to return.
            var transactions = _userDashBoardService.getUserRecentTransactions();
            var mappedT = _mapper.Map<List<Core.DataModels.ViewModels.SharedViewModels.TransactionVM>>(transactions);

            return mappedT;
        }

        [HttpGet]
        [Route("getUserDashBoardChartStatistics")]
        public Core.DataModels.ViewModels.DashBoard.UserDashBoardChartVM getUserDashBoardChartStatistics()
        {
            var dashBoardChart = _userDashBoardService.GetUserChartStatistics();
            var mappeChart = _mapper.Map<Core.DataModels.ViewModels.DashBoard.UserDashBoardChartVM>(dashBoardChart);
            return mappeChart;
        }
    }
}

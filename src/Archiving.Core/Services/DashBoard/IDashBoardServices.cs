/*
 * Declares the dashboard contracts: recent company transactions for admins, and for users their
 * recent transactions plus counts by action and by month.
 */
using System.Collections.Generic;
using Archiving.Core.DataModels.DTOs.DashBoard;

namespace Archiving.Core.Services.DashBoard
{
    public interface IAdminDashBoardService
    {
        List<TransactionDTO> getCompanyRecentTransactions();
    }

    public interface IUserDashBoardService
    {
        UserDashBoardDTO GetUserDashBoardStatistics(string period);
        List<TransactionDTO> getUserRecentTransactions();
        UserDashBoardChartDTO GetUserChartStatistics();
    }
}

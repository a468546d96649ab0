/*
 * Answers dashboard queries over the Transactions table for the signed-in user. The base class
 * takes the user from IHttpHelper and offers Recent, the ten newest transactions matching a
 * filter, with their User loaded. The admin variant filters by the user's company. The user
 * variant filters by the user's own id, and also counts that user's transactions by action over a
 * period and by month over a year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Archiving.Core.Common.ICommon;
using Archiving.Core.Data;
using Archiving.Core.Data.Document;
using Archiving.Core.DataModels.DTOs.DashBoard;
using Archiving.Shared.Enums;
using AutoMapper;
using Microsoft.EntityFrameworkCore;

namespace Archiving.Core.Services.DashBoard
{
    public abstract class DashBoardService : ServiceBase
    {
        protected readonly IHttpHelper _httpHelper;

        protected DashBoardService(ArchivingContext context, IMapper mapper, IHttpHelper httpHelper) : base(context, mapper)
        {
            _httpHelper = httpHelper;
        }

        /// <summary>
        /// Filters first, then orders newest Date first, then takes at most ten; fewer matching
        /// rows give a shorter list.
        /// </summary>
        protected List<TransactionDTO> Recent(Expression<Func<Transaction, bool>> filter) =>
            _mapper.Map<List<TransactionDTO>>(_context.Transactions.Include(t => t.User).Where(filter).OrderByDescending(t => t.Date).Take(10).ToList());
    }

    public class AdminDashBoardService : DashBoardService, IAdminDashBoardService
    {
        public AdminDashBoardService(ArchivingContext context, IMapper mapper, IHttpHelper httpHelper) : base(context, mapper, httpHelper) { }

        public List<TransactionDTO> getCompanyRecentTransactions()
        {
            var companyId = _httpHelper.CurrentUser.CompanyId;
            return Recent(t => t.CompanyId == companyId);
        }
    }

    public class UserDashBoardService : DashBoardService, IUserDashBoardService
    {
        public UserDashBoardService(ArchivingContext context, IMapper mapper, IHttpHelper httpHelper) : base(context, mapper, httpHelper) { }

        public List<TransactionDTO> getUserRecentTransactions()
        {
            var userId = _httpHelper.CurrentUser.Id;
            return Recent(t => t.UserId == userId);
        }

        private List<Transaction> UserTransactionsSince(DateTime since)
        {
            var userId = _httpHelper.CurrentUser.Id;
            return _context.Transactions.Where(t => t.UserId == userId && t.Date >= since).ToList();
        }

        // The user's transactions counted by action within the period: day, week, month or year.
        public UserDashBoardDTO GetUserDashBoardStatistics(string period)
        {
            var now = DateTime.UtcNow;
            // The period is matched without regard to case; for example, "Week" gives now minus
            // seven days. A null or unknown period throws ArgumentException before any query runs.
            var since = period?.ToLowerInvariant() switch
            {
                "day" => now.AddDays(-1),
                "week" => now.AddDays(-7),
                "month" => now.AddMonths(-1),
                "year" => now.AddYears(-1),
                _ => throw new ArgumentException($"Unknown period '{period}'")
            };
            var transactions = UserTransactionsSince(since);
            return new UserDashBoardDTO
            {
                Period = period,
                ActionCounts = Enum.GetValues<TransactionActions>().ToDictionary(action => action.ToString(), action => transactions.Count(t => t.Action == action))
            };
        }

        // The user's transactions counted per month over the last twelve months.
        public UserDashBoardChartDTO GetUserChartStatistics()
        {
            var now = DateTime.UtcNow;
            // Offsets -11 to 0 from the first day of the current UTC month give twelve month
            // starts, oldest first; in March they run from the previous April to this March.
            var months = Enumerable.Range(-11, 12).Select(offset => new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(offset)).ToList();
            // Loading from the oldest month start fetches the whole window in one query. Counting
            // then happens in memory, keyed yyyy-MM, with zeros for empty months.
            var transactions = UserTransactionsSince(months[0]);
            return new UserDashBoardChartDTO
            {
                MonthCounts = months.ToDictionary(month => month.ToString("yyyy-MM"), month => transactions.Count(t => t.Date.Year == month.Year && t.Date.Month == month.Month))
            };
        }
    }
}

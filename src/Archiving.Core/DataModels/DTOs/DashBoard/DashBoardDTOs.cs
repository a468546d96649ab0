/*
 * Dashboard carriers: a transaction log entry that includes the acting user's name, a string-keyed
 * count of actions for one period, and a string-keyed count per month for a chart.
 */
using System;
using System.Collections.Generic;

namespace Archiving.Core.DataModels.DTOs.DashBoard
{
    public class TransactionDTO
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public string UserName { get; set; }
        public long DocumentId { get; set; }
        public string DocumentName { get; set; }
        /// <summary>
        /// Text form of the entity's TransactionActions enum value.
        /// </summary>
        public string Action { get; set; }
        public DateTime Date { get; set; }
    }

    public class UserDashBoardDTO
    {
        public string Period { get; set; }
        public Dictionary<string, int> ActionCounts { get; set; }
    }

    public class UserDashBoardChartDTO
    {
        public Dictionary<string, int> MonthCounts { get; set; }
    }
}

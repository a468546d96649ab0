/*
 * View-side copies of the dashboard DTOs, filled by same-named property mapping in MappingProfile.
 */
using System.Collections.Generic;

namespace Archiving.Core.DataModels.ViewModels.DashBoard
{
    public class UserDashBoardVM
    {
        public string Period { get; set; }
        public Dictionary<string, int> ActionCounts { get; set; }
    }

    public class UserDashBoardChartVM
    {
        public Dictionary<string, int> MonthCounts { get; set; }
    }
}

namespace Archiving.Core.DataModels.SharedModels
{
    // One search condition: Operation is equals, contains, greater or less.
    public class SearchSetting
    {
        public string PropertyName { get; set; }
        public string Operation { get; set; }
        public string Value { get; set; }
    }
}

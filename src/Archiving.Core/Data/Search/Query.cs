namespace Archiving.Core.Data.Search
{
    // A saved search: its settings are a JSON array of SearchSetting.
    public class Query : BaseEntity
    {
        public string Name { get; set; }
        public string Settings { get; set; }
    }
}

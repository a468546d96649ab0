/*
 * Tests user and document search, saved queries and the dashboards over real uploads. Advanced
 * search takes a list of property, operation and value conditions and returns only items matching
 * all of them; simple search does the same over metadata names and values. A saved query is
 * written straight into the database through the app's context, then run by id. The dashboard test
 * signs in as a new user, so the transactions it counts are only that user's upload, download and
 * move.
 */
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Archiving.Core.Data;
using Archiving.Core.Data.Search;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Archiving.Tests
{
    /// <summary>
    /// The search relies on this class's fixture, so only documents uploaded by these tests are
    /// searched.
    /// </summary>
    public class SearchTests(ApiFactory factory) : IClassFixture<ApiFactory>
    {
        /// <summary>
        /// Results are bare arrays; names are sorted so order from the API doesn't matter.
        /// </summary>
        private static async Task<string[]> Names(HttpResponseMessage response) =>
            (await response.Json()).EnumerateArray().Select(d => d.Name()).OrderBy(n => n).ToArray();

        /// <summary>
        /// Wraps one condition in the list the advanced search expects.
        /// </summary>
        private static Task<string[]> Find(HttpClient client, string propertyName, string operation, string value) =>
            Names(client.PostAsJsonAsync("api/Search/AdvancedSearchForDocuments", new[] { new { propertyName, operation, value } }).Result);

        [Fact]
        public async Task AdvancedSearch_AndsEachOperationOverUsersAndDocuments()
        {
            var admin = await factory.Admin();
            await admin.Send("api/User/Register", new { name = "Found", email = "found@search.io", password = "x", companyId = 1, roleId = 1 });
            // The Email contains match finds only the user registered just above.
            Assert.Equal(new[] { "Found" }, await Names(await admin.PostAsJsonAsync("api/Search/AdvancedSearchForUsers", new[] { new { propertyName = "Email", operation = "contains", value = "found@" } })));
            await DocumentTests.Upload(admin, await DirectoryTests.Create(admin, "Finds"), "alpha.txt", "beta-long-name.txt");
            Assert.Equal(new[] { "alpha.txt" }, await Find(admin, "Name", "equals", "alpha.txt"));
            Assert.Equal(new[] { "beta-long-name.txt" }, await Find(admin, "Name", "contains", "long"));
            // Files hold "content of " plus their name: 11 + 9 = 20 bytes for alpha.txt and 11 +
            // 18 = 29 for beta-long-name.txt, so only beta is greater than 28.
            Assert.Equal(new[] { "beta-long-name.txt" }, await Find(admin, "Size", "greater", "28"));
            // Both conditions must hold: alpha.txt is 20 bytes, under 25, and its name contains
            // alph.
            var both = new[] { new { propertyName = "Size", operation = "less", value = "25" }, new { propertyName = "Name", operation = "contains", value = "alph" } };
            Assert.Equal(new[] { "alpha.txt" }, await Names(await admin.PostAsJsonAsync("api/Search/AdvancedSearchForDocuments", both)));
        }

        [Fact]
        public async Task SimpleSearchAndSavedQueries_FindDocuments()
        {
            var admin = await factory.Admin();
            var ids = await DocumentTests.Upload(admin, await DirectoryTests.Create(admin, "Tagged"), "tagged.txt", "other.txt");
            await admin.Send("api/MetaData/AddMetaData", new { documentId = ids[0], name = "Customer", value = "ACME Corp" });
            await admin.Send("api/MetaData/AddMetaData", new { documentId = ids[0], name = "Year", value = "2026" });
            await admin.Send("api/MetaData/AddMetaData", new { documentId = ids[1], name = "Customer", value = "ACME" });
            // Values match by containment: tagged.txt has Customer "ACME Corp" and Year "2026",
            // which contain ACME and 26; other.txt has no Year, so only tagged.txt matches.
            var criteria = new[] { new { name = "Customer", value = "ACME" }, new { name = "Year", value = "26" } };
            Assert.Equal(new[] { "tagged.txt" }, await Names(await admin.PostAsJsonAsync("api/Search/SimpleSearchForDocuments", criteria)));
            // The context is resolved from a new scope and the query saved directly, before the
            // API runs it.
            using (var scope = factory.Services.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<ArchivingContext>();
                // Settings holds the same condition list the advanced search takes.
                context.Queries.Add(new Query { Name = "Others", Settings = "[{\"propertyName\":\"Name\",\"operation\":\"equals\",\"value\":\"other.txt\"}]" });
                context.SaveChanges();
            }
            // Id 1 is this query, the only one inserted into this class's database.
            var result = await admin.Read("api/Search/GetQueryWithExecution?queryId=1");
            Assert.Equal("Others", result.Name());
            Assert.Equal(ids[1], result.GetProperty("documents").EnumerateArray().Single().Id());
        }

        [Fact]
        public async Task DashBoards_CountTheUsersTransactions()
        {
            var admin = await factory.Admin();
            await admin.Send("api/User/Register", new { email = "busy@search.io", password = "x", companyId = 1, roleId = 1 });
            // A separate user is signed in so the dashboard counts only this user's own
            // transactions.
            var user = await factory.SignIn("busy@search.io", "x");
            var directory = await DirectoryTests.Create(user, "Busy");
            var ids = await DocumentTests.Upload(user, directory, "a.txt", "b.txt");
            await user.GetAsync($"api/Actions/downloadById?fileId={ids[0]}");
            // A move into the same directory under a new name is still recorded as a Move.
            await user.Send("api/Document/ConfirmMoveDocumentByNewName", new { documentId = ids[1], destinationDirectoryId = directory, newName = "c.txt" });
            var recent = await user.Read("api/UserDashBoard/getUserRecentTransactions");
            // Transactions are listed newest first: the move, the download, then the two uploads.
            Assert.Equal(new[] { "Move", "Download", "Upload", "Upload" }, recent.EnumerateArray().Select(t => t.GetProperty("action").GetString()));
            Assert.Contains((await admin.Read("api/AdminDashBoard/getCompanyRecentTransactions")).EnumerateArray(), t => t.GetProperty("documentName").GetString() == "c.txt");
            // The period parameter is spelled periond as the endpoint reads it.
            var counts = (await user.Read("api/UserDashBoard/getUserDashBoardStatistics?periond=day")).GetProperty("actionCounts");
            Assert.Equal(2, counts.GetProperty("Upload").GetInt32());
            Assert.Equal(1, counts.GetProperty("Move").GetInt32());
            var months = (await user.Read("api/UserDashBoard/getUserDashBoardChartStatistics")).GetProperty("monthCounts").EnumerateObject().ToList();
            // The chart always covers twelve months; the last one holds all four transactions just
            // made.
            Assert.Equal(12, months.Count);
            Assert.Equal(4, months.Last().Value.GetInt32());
        }
    }
}

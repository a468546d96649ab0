/*
 * Integration tests for the account API, all sharing one ApiFactory fixture. Each test works as
 * the administrator over HTTP and reads the JSON response through helper extensions such as Send,
 * Read and Data. The tests cover the user lifecycle, unique emails, role and group CRUD with
 * unique names, the page-action permission gate and request validation. Because one fixture serves
 * the whole class, each test uses its own emails and names, and the groups test expects company 1
 * to hold no group after it deletes its own.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Archiving.Tests
{
    /// <summary>
    /// xUnit passes the single fixture instance shared by every test in the class.
    /// </summary>
    public class AccountTests(ApiFactory factory) : IClassFixture<ApiFactory>
    {
        /// <summary>
        /// Registers a user in company 1 with the given role (default 1) and the password the
        /// sign-in calls use.
        /// </summary>
        private static async Task<JsonElement> Register(HttpClient admin, string email, long roleId = 1) =>
            await admin.Send("api/User/Register", new { name = email, email, password = "secret", companyId = 1, roleId });

        [Fact]
        public async Task Users_RegisterSignInReadUpdateAndDelete()
        {
            var admin = await factory.Admin();
            var id = (await Register(admin, "life@archiving.local")).Data().Id();
            // Signs the new user in before the final listing, which must still show refreshToken
            // as null for every user.
            await factory.SignIn("life@archiving.local", "secret");
            // The update carries the whole user without a password; its response data holds the
            // new name.
            var updated = (await admin.Send("api/User/UpdateUser", new { id, name = "Renamed", email = "life@archiving.local", companyId = 1, roleId = 1 })).Data();
            Assert.Equal("Renamed", updated.Name());
            Assert.Equal("Renamed", (await admin.Read($"api/User/GetUser/{id}")).Data().Name());
            Assert.Contains((await admin.Read("api/User/GetCompanyUsers/1")).Data().EnumerateArray(), u => u.Id() == id);
            // The id goes in the query string.
            await admin.Send($"api/User/DeleteUser?Id={id}");
            var users = (await admin.Read("api/User/GetUsers")).Data().EnumerateArray().ToList();
            Assert.DoesNotContain(users, u => u.Id() == id);
            Assert.All(users, u => Assert.Equal(JsonValueKind.Null, u.GetProperty("refreshToken").ValueKind));
        }

        [Fact]
        public async Task Users_EmailsStayUnique()
        {
            var admin = await factory.Admin();
            var id = (await Register(admin, "one@archiving.local")).Data().Id();
            // A duplicate email is answered with a message in the body instead of a new user.
            var clash = await Register(admin, "one@archiving.local");
            Assert.Equal("There is user with the same Email", clash.GetProperty("message").GetString());
            // Taking the administrator's email must fail, reported as status code 400 inside the
            // body.
            var takeAdmins = await admin.Send("api/User/UpdateUser", new { id, email = ApiFactory.AdminEmail, companyId = 1, roleId = 1 });
            Assert.Equal(400, takeAdmins.GetProperty("statusCode").GetInt32());
        }

        [Fact]
        public async Task Roles_CreateReadUpdateDeleteWithUniqueNames()
        {
            var admin = await factory.Admin();
            var id = (await admin.Send("api/Role/CreateRole", new { name = "Auditor", companyId = 1 })).Data().Id();
            // A second role of the same name in the same company is answered with this message.
            Assert.Equal("There is role with the same name", (await admin.Send("api/Role/CreateRole", new { name = "Auditor", companyId = 1 })).GetProperty("message").GetString());
            // The role is renamed, then read back and found under its new name in company 1's
            // list.
            await admin.Send("api/Role/UpdateRole", new { id, name = "Reviewer", companyId = 1 });
            Assert.Equal("Reviewer", (await admin.Read($"api/Role/GetRole/{id}")).Data().Name());
            Assert.Contains((await admin.Read("api/Role/GetCompanyRoles/1")).Data().EnumerateArray(), r => r.Name() == "Reviewer");
            await admin.Send($"api/Role/DeleteRole?Id={id}");
            Assert.DoesNotContain((await admin.Read("api/Role/GetRoles")).Data().EnumerateArray(), r => r.Id() == id);
        }

        [Fact]
        public async Task Groups_CreateReadUpdateDeleteWithUsersAndUniqueNames()
        {
            var admin = await factory.Admin();
            var id = (await admin.Send("api/Group/CreateGroup", new { name = "Team", companyId = 1 })).Data().Id();
            Assert.Equal("There is group with the same name", (await admin.Send("api/Group/CreateGroup", new { name = "Team", companyId = 1 })).GetProperty("message").GetString());
            var userId = (await Register(admin, "member@archiving.local")).Data().Id();
            // Setting groupId through UpdateUser is what puts the user in the group.
            await admin.Send("api/User/UpdateUser", new { id = userId, email = "member@archiving.local", companyId = 1, roleId = 1, groupId = id });
            // The new member is the group's first and only user.
            Assert.Equal(userId, (await admin.Read($"api/Group/GetGroupUsers/{id}")).Data()[0].Id());
            await admin.Send("api/Group/Update", new { id, name = "Crew", companyId = 1 });
            Assert.Equal("Crew", (await admin.Read($"api/Group/GetGroup/{id}")).Data().Name());
            // The delete returns its confirmation string as the data.
            Assert.Equal("Deleted Successfully", (await admin.Send($"api/Group/DeleteGroup?Id={id}")).Data().GetString());
            // Company 1 must have no groups left, so no other test in the class may leave one
            // there.
            Assert.Empty((await admin.Read("api/Group/GetCompanyGroups/1")).Data().EnumerateArray());
            // The member survives the group delete, with groupId null under the model's SetNull
            // rule.
            Assert.Equal(JsonValueKind.Null, (await admin.Read($"api/User/GetUser/{userId}")).Data().GetProperty("groupId").ValueKind);
        }

        [Fact]
        public async Task Permissions_ReplaceTheRolesPageActionsAndTheGateFollows()
        {
            var admin = await factory.Admin();
            var roleId = (await admin.Send("api/Role/CreateRole", new { name = "Viewer", companyId = 1 })).Data().Id();
            await Register(admin, "viewer@archiving.local", roleId);
            // Finds the id of role 1's User View page action; Single requires exactly one match.
            var userView = (await admin.Read("api/PageAction/GetPageActionsByRole?roleId=1")).Data().EnumerateArray()
                .Single(p => p.GetProperty("page").GetString() == "User" && p.GetProperty("action").GetString() == "View").Id();
            // The body is the bare array of page action ids, so the new role ends up holding only
            // User View.
            await admin.Send($"api/Permission/UpdatePermissions?roleId={roleId}", new[] { userView });
            Assert.Equal(userView, (await admin.Read($"api/Permission/GetPermissionsByRole?roleId={roleId}")).Data().EnumerateArray().Single().GetProperty("pageActionId").GetInt64());
            Assert.Equal(userView, (await admin.Read($"api/PageAction/GetPageActionsByRole?roleId={roleId}")).Data().EnumerateArray().Single().Id());
            var viewer = await factory.SignIn("viewer@archiving.local", "secret");
            // With only User View, the viewer may list users, while registering answers 403
            // Forbidden.
            Assert.Equal(HttpStatusCode.OK, (await viewer.GetAsync("api/User/GetUsers")).StatusCode);
            var register = await viewer.PostAsJsonAsync("api/User/Register", new { email = "x@archiving.local", password = "x", companyId = 1, roleId });
            Assert.Equal(HttpStatusCode.Forbidden, register.StatusCode);
        }

        [Fact]
        public async Task Validators_RefuseMissingRequiredFields()
        {
            var admin = await factory.Admin();
            // A missing name or password gives HTTP 400 on the response itself, unlike the clashes
            // above, which are reported inside the body.
            Assert.Equal(HttpStatusCode.BadRequest, (await admin.PostAsJsonAsync("api/Role/CreateRole", new { companyId = 1 })).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await admin.PostAsJsonAsync("api/User/Register", new { email = "nopassword@archiving.local", companyId = 1, roleId = 1 })).StatusCode);
        }
    }
}

/*
 * Exercises the sign-in API over HTTP with a shared ApiFactory fixture, covering rejected logins,
 * refresh-token exchange, the seeded company record and the 401 answer for anonymous calls. Each
 * test makes its own client, and the factory supplies the admin credentials and storage root that
 * the assertions compare against.
 */
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;

namespace Archiving.Tests
{
    /// <summary>
    /// xUnit creates one factory and shares it across every test in this class.
    /// </summary>
    public class SignInTests(ApiFactory factory) : IClassFixture<ApiFactory>
    {
        [Fact]
        public async Task Login_RefusesWrongPasswordAndEmptyEmail()
        {
            var client = factory.CreateClient();
            var wrong = await client.Send("api/User/login", new { email = ApiFactory.AdminEmail, password = "wrong" });
            // A wrong password is reported inside the response body, as statusCode 404 with a
            // fixed message.
            Assert.Equal(404, wrong.GetProperty("statusCode").GetInt32());
            Assert.Equal("Email or password is incorrect", wrong.GetProperty("message").GetString());
            // This request is posted directly so that the HTTP status itself can be checked.
            var empty = await client.PostAsJsonAsync("api/User/login", new { email = "", password = "x" });
            Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
        }

        [Fact]
        public async Task RefreshToken_TradesAValidPairOnly()
        {
            var client = factory.CreateClient();
            var user = (await client.Send("api/User/login", new { email = ApiFactory.AdminEmail, password = ApiFactory.AdminPassword })).Data();
            var token = user.GetProperty("token").GetString();
            var refreshed = (await client.Send("api/User/RefreshToken", new { token, refreshToken = user.GetProperty("refreshToken").GetString() })).Data();
            // A successful refresh must rotate the refresh token away from the value that login
            // returned.
            Assert.NotEqual(user.GetProperty("refreshToken").GetString(), refreshed.GetProperty("refreshToken").GetString());
            var wrong = await client.PostAsJsonAsync("api/User/RefreshToken", new { token, refreshToken = "wrong" });
            Assert.Equal(HttpStatusCode.Unauthorized, wrong.StatusCode);
            // A token this server did not issue must be refused even when it is paired with a
            // valid refreshed value.
            var unsigned = await client.PostAsJsonAsync("api/User/RefreshToken", new { token = "eyJhbGciOiJub25lIiwidHlwIjoiSldUIn0.eyJVc2VySWQiOiIxIn0.", refreshToken = refreshed.GetProperty("refreshToken").GetString() });
            Assert.Equal(HttpStatusCode.Unauthorized, unsigned.StatusCode);
        }

        [Fact]
        public async Task GetCompany_AnswersTheSeededCompanyOnTheStorageRoot()
        {
            var company = (await factory.CreateClient().Read("api/Company/GetCompany/1")).Data();
            // Company 1 must have its main directory set to the factory's storage root.
            Assert.Equal(factory.StorageRoot, company.GetProperty("mainDirectoryPath").GetString());
        }

        [Fact]
        public async Task AuthorizeFilter_Answers401WithoutUser()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, (await factory.CreateClient().GetAsync("api/Role/GetRoles")).StatusCode);
        }
    }
}

/*
 * Runs the API in memory for integration tests, pointing it at a database file and a storage
 * folder under a fresh temporary directory, and signs clients in through the real login endpoint.
 * Each factory instance gets its own folder, so test classes that share one instance see each
 * other's data, while separate classes do not. SignIn posts the credentials, takes the token from
 * the response and sets it as a Bearer header on every later request from that client. The
 * extension helpers turn a response into its parsed JSON root and throw on any non-success status,
 * so tests read results directly.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Archiving.Tests
{
    // Hosts the API on its own temporary database and storage folder, one per test class.
    public class ApiFactory : WebApplicationFactory<Program>
    {
        /// <summary>
        /// The tests expect this account to exist on a new database, as user 1 in company 1.
        /// </summary>
        public const string AdminEmail = "admin@archiving.local", AdminPassword = "Admin@12345";
        /// <summary>
        /// A new GUID per factory keeps the databases and stored files of different test classes
        /// apart.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "archiving-tests", Guid.NewGuid().ToString("N"));
        public string StorageRoot => Path.Combine(Folder, "storage");

        public string OnDisk(params string[] path) => Path.Combine(StorageRoot, Path.Combine(path));

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // The folder must exist before the host opens the database file inside it.
            Directory.CreateDirectory(Folder);
            builder.UseSetting("ConnectionStrings:Archiving", $"Data Source={Path.Combine(Folder, "archiving.db")}");
            builder.UseSetting("Storage:Root", StorageRoot);
        }

        public Task<HttpClient> Admin() => SignIn(AdminEmail, AdminPassword);

        public async Task<HttpClient> SignIn(string email, string password)
        {
            var client = CreateClient();
            var login = await client.Send("api/User/login", new { email, password });
            // The token is read from data.token; a failed login has already thrown in Json, so no
            // client is returned unauthenticated.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", login.GetProperty("data").GetProperty("token").GetString());
            return client;
        }

        protected override void Dispose(bool disposing)
        {
            // The host is disposed first so it stops using the folder; an IOException on delete is
            // ignored so cleanup never fails a test.
            base.Dispose(disposing);
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    public static class HttpExtensions
    {
        public static async Task<JsonElement> Json(this HttpResponseMessage response)
        {
            var text = await response.Content.ReadAsStringAsync();
            // Error bodies are included in the exception message, so a failing call shows the
            // API's reply in the test output.
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"{(int)response.StatusCode}: {text}");
            return JsonDocument.Parse(text).RootElement;
        }

        public static async Task<JsonElement> Read(this HttpClient client, string url) => await (await client.GetAsync(url)).Json();

        /// <summary>
        /// With no body the request is posted as JSON null.
        /// </summary>
        public static async Task<JsonElement> Send(this HttpClient client, string url, object body = null) =>
            await (await client.PostAsJsonAsync(url, body)).Json();

        /// <summary>
        /// Most endpoints wrap their result in a data property; a few return the bare value, and
        /// tests read those without Data.
        /// </summary>
        public static JsonElement Data(this JsonElement element) => element.GetProperty("data");

        public static long Id(this JsonElement element) => element.GetProperty("id").GetInt64();

        public static string Name(this JsonElement element) => element.GetProperty("name").GetString();
    }
}

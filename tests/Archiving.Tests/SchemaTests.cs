/*
 * Tests schema categories, schemas, grants of schemas to users and document extensions through
 * their endpoints. Categories and schemas are created first, because a schema needs a category and
 * a grant needs a schema. The tests check that a category still used by a schema is refused
 * deletion, that UpdateAndAddSchema updates when given an id and adds when not, and that schemas
 * granted to user 1 come back with their categories. Some endpoints return a data envelope and
 * some a bare value, and each test reads them accordingly.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Archiving.Tests
{
    /// <summary>
    /// Tests in this class share one database, so the counts asserted below include rows created by
    /// earlier tests in the same class.
    /// </summary>
    public class SchemaTests(ApiFactory factory) : IClassFixture<ApiFactory>
    {
        [Fact]
        public async Task SchemaCategories_CrudAndTheUsedOneIsNotDeleted()
        {
            var admin = await factory.Admin();
            var used = (await admin.Send("api/SchemaCategory/CreateSchemaCategory", new { name = "Used" })).Data().Id();
            var free = (await admin.Send("api/SchemaCategory/CreateSchemaCategory", new { name = "Free" })).Data().Id();
            await admin.Send("api/SchemaCategory/UpdateSchemaCategory", new { id = free, name = "Spare" });
            await admin.Send("api/Schema/CreateSchema", new { name = "Form", schemaCategoryId = used });
            var refused = await admin.Send($"api/SchemaCategory/DeleteSchemaCategory?id={used}");
            // The refusal comes back with a success HTTP status, since Send did not throw, and a
            // statusCode of 400 in its body.
            Assert.Equal(400, refused.GetProperty("statusCode").GetInt32());
            await admin.Send($"api/SchemaCategory/DeleteSchemaCategory?id={free}");
            var names = (await admin.Read("api/SchemaCategory/getAllSchemaCategories")).Data().EnumerateArray().Select(c => c.Name());
            Assert.Contains("Used", names);
            // Spare is the renamed Free, so its absence shows the delete went through while Used
            // was kept.
            Assert.DoesNotContain("Spare", names);
        }

        [Fact]
        public async Task Schemas_CreateUpdateAndRead()
        {
            var admin = await factory.Admin();
            var category = (await admin.Send("api/SchemaCategory/CreateSchemaCategory", new { name = "Invoices" })).Data().Id();
            var schema = (await admin.Send("api/Schema/CreateSchema", new { name = "Invoice", schemaCategoryId = category, form = "{\"fields\":[]}" })).Data();
            var id = schema.Id();
            // companyId was not sent, yet comes back as 1, the signed-in admin's company.
            Assert.Equal(1, schema.GetProperty("companyId").GetInt64());
            await admin.Send("api/Schema/UpdateSchema", new { id, name = "Bill", companyId = 1, schemaCategoryId = category, form = "{}" });
            // With an id this updates the existing schema; Receipt below shows this later write
            // won.
            await admin.Send("api/Schema/UpdateAndAddSchema", new { id, name = "Receipt", companyId = 1, schemaCategoryId = category, form = "{}" });
            // Without an id the same endpoint adds a new schema and returns it.
            var added = (await admin.Send("api/Schema/UpdateAndAddSchema", new { name = "Order", companyId = 1, schemaCategoryId = category })).Data().Id();
            Assert.Equal("Receipt", (await admin.Read($"api/Schema/GetSchema?id={id}")).Data().Name());
            var all = (await admin.Read("api/Schema/GetAllSchemas")).Data().EnumerateArray().Select(s => s.Id());
            Assert.Contains(added, all);
        }

        [Fact]
        public async Task UserSchemas_GrantSchemasToUsers()
        {
            var admin = await factory.Admin();
            var category = (await admin.Send("api/SchemaCategory/CreateSchemaCategory", new { name = "Letters" })).Data().Id();
            var schema = (await admin.Send("api/Schema/CreateSchema", new { name = "Letter", schemaCategoryId = category })).Data().Id();
            // The userId goes in the query string and the body lists the schemas to grant.
            await admin.Send("api/UserSchema/UpdateSchemaPermissions?userId=1", new[] { new { schemaId = schema } });
            // Only one schema is granted to user 1 in this class, so index 0 is that schema.
            Assert.Equal("Letter", (await admin.Read("api/Schema/GetUserSchemas")).Data()[0].Name());
            var withCategories = (await admin.Read("api/Schema/GetuserSchemasWithCategories")).Data();
            Assert.Equal(schema, withCategories.GetProperty("schemas")[0].Id());
            Assert.Contains(withCategories.GetProperty("categories").EnumerateArray(), c => c.Id() == category);
            Assert.Equal("Letter", (await admin.Read("api/UserSchema/GetUserSchemasByUser?userId=1")).Data()[0].GetProperty("schemaName").GetString());

            var id = (await admin.Send("api/UserSchema/CreateUserSchema", new { userId = 1, schemaId = schema })).Data().Id();
            await admin.Send("api/UserSchema/UpdateUserSchema", new { id, userId = 1, schemaId = schema });
            Assert.Equal(schema, (await admin.Read($"api/UserSchema/GetUserSchema/{id}")).Data().GetProperty("schemaId").GetInt64());
            // The row made here and the one from UpdateSchemaPermissions are counted separately,
            // giving two.
            Assert.Equal(2, (await admin.Read("api/UserSchema/GetUserSchemas")).Data().GetArrayLength());
        }

        [Fact]
        public async Task DocumentExtensions_Crud()
        {
            var admin = await factory.Admin();
            var id = (await admin.Send("api/DocumentExtension/CreateDocumentExtension", new { name = ".pdf" })).Data().Id();
            await admin.Send("api/DocumentExtension/UpdateDocumentExtension", new { id, name = ".docx" });
            // This test creates the only extension in the class, so index 0 is the renamed one.
            Assert.Equal(".docx", (await admin.Read("api/DocumentExtension/getAllDocumentExtensions")).Data()[0].Name());
            // Delete returns the deleted extension bare, without a data envelope.
            Assert.Equal(".docx", (await admin.Send($"api/DocumentExtension/DeleteDocumentExtension?id={id}")).Name());
            Assert.Equal(0, (await admin.Read("api/DocumentExtension/getAllDocumentExtensions")).Data().GetArrayLength());
        }
    }
}

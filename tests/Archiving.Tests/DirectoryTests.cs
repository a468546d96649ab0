/*
 * Tests the directory endpoints end to end: each directory created through the API must also
 * appear as a nested folder under the storage root, and renames, moves, copies and deletes must
 * change those folders to match. Move and copy are two-step: the first call reports a name clash
 * with the existing directory's id, and a confirm call then either takes a new name or overrides
 * the existing directory. Other tests cover permissions granted through groups, copied down to
 * child directories and narrowed per user, and linking schemas to directories. The static Create
 * helper is reused by the document and search tests.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Archiving.Tests
{
    /// <summary>
    /// The fixture is shared by every test in this class, so directories from one test remain in
    /// the database and on disk for the others; lookups below pick items by id rather than by
    /// position.
    /// </summary>
    public class DirectoryTests(ApiFactory factory) : IClassFixture<ApiFactory>
    {
        /// <summary>
        /// A null parent creates a top-level directory; the id comes from data.id of the created
        /// directory.
        /// </summary>
        public static async Task<long> Create(HttpClient client, string name, long? parentDirectoryId = null) =>
            (await client.Send("api/Directory/CreateDirectory", new { name, parentDirectoryId })).Data().Id();

        private static long[] Ids(JsonElement array) => array.EnumerateArray().Select(e => e.Id()).ToArray();

        [Fact]
        public async Task Directories_CreateReadRenameAndDeleteOnDisk()
        {
            var admin = await factory.Admin();
            var top = await Create(admin, "Top");
            var middle = await Create(admin, "Middle", top);
            var bottom = await Create(admin, "Bottom", middle);
            Assert.True(Directory.Exists(factory.OnDisk("Top", "Middle", "Bottom")));
            // Tree nodes carry their id as key and nest under children; Single finds this test's
            // root among roots left by other tests.
            var tree = (await admin.Read("api/Directory/GetUserDirectoriesTree")).Data().EnumerateArray().Single(n => n.GetProperty("key").GetInt64() == top);
            Assert.Equal(bottom, tree.GetProperty("children")[0].GetProperty("children")[0].GetProperty("key").GetInt64());
            Assert.Equal("Middle", (await admin.Read($"api/Directory/GetById?Id={middle}")).Data().Name());
            Assert.Equal(new[] { bottom }, Ids((await admin.Read($"api/Directory/GetDirectoryContents?directoryId={middle}")).Data().GetProperty("childDirectories")));
            // A fresh directory is visible only to its creator, the admin with id 1.
            Assert.Equal(new[] { 1L }, Ids((await admin.Read($"api/Directory/GetDirectoryUsers?directoryId={middle}")).Data()));
            Assert.Contains(middle, Ids((await admin.Read("api/Directory/GetUserDirectories?userId=1")).Data()));
            var granted = (await admin.Read($"api/Directory/GetDirectoryPremission?directoryId={middle}&userId=1")).Data().GetProperty("userDirectories")[0];
            // Seven permission names is the full set that GetAllPremissionsCanApplied lists for
            // directories, so the creator holds every one.
            Assert.Equal(7, granted.GetProperty("premissions").GetArrayLength());
            Assert.Equal(1, (await admin.Read($"api/Directory/GetDirectoryDocuments?directoryId={middle}&userId=1")).Data().GetProperty("userDirectories").GetArrayLength());

            await admin.Send("api/Directory/UpdateDirectory", new { id = middle, name = "Renamed" });
            // Renaming the middle directory renames its folder, and the child folder moves with
            // it.
            Assert.True(Directory.Exists(factory.OnDisk("Top", "Renamed", "Bottom")));
            await admin.Send($"api/Directory/DeleteDirectory?directoryId={middle}&companyId=1");
            // Deleting removes the folder with its subtree and drops the directory from its
            // parent's listing.
            Assert.False(Directory.Exists(factory.OnDisk("Top", "Renamed")));
            Assert.Empty((await admin.Read($"api/Directory/GetDirectoryContents?directoryId={top}")).Data().GetProperty("childDirectories").EnumerateArray());
        }

        [Fact]
        public async Task MoveAndCopy_AnswerTheClashThenConfirmByNewNameOrOverride()
        {
            var admin = await factory.Admin();
            var source = await Create(admin, "Source");
            var moving = await Create(admin, "Item", source);
            await Create(admin, "Leaf", moving);
            var target = await Create(admin, "Target");
            var standing = await Create(admin, "Item", target);

            // Instead of moving, the call answers with alreadyExists and the id of Target's own
            // Item.
            var clash = (await admin.Send("api/Directory/MoveDirectory", new { directoryId = moving, destinationDirectoryId = target })).Data();
            Assert.True(clash.GetProperty("alreadyExists").GetBoolean());
            Assert.Equal(standing, clash.Id());
            // Overriding with Source as destination copies Item onto its own place; the test
            // checks that Source/Item/Leaf still exists afterwards.
            await admin.Send("api/Directory/ConfirmOverideCopyDirectory", new { directoryId = moving, destinationDirectoryId = source });
            Assert.True(Directory.Exists(factory.OnDisk("Source", "Item", "Leaf")));

            // One payload serves three calls; CopyDirectory still reports a clash although newName
            // is Copied, so the check goes by the directory's own name Item.
            var copy = new { directoryId = moving, destinationDirectoryId = target, newName = "Copied" };
            Assert.True((await admin.Send("api/Directory/CopyDirectory", copy)).Data().GetProperty("alreadyExists").GetBoolean());
            await admin.Send("api/Directory/ConfirmCopyDirectoryByNewName", copy);
            Assert.True(Directory.Exists(factory.OnDisk("Target", "Copied", "Leaf")));
            // Overriding replaces Target's empty Item with a copy of Source/Item, which brings
            // Leaf along.
            await admin.Send("api/Directory/ConfirmOverideCopyDirectory", copy);
            Assert.True(Directory.Exists(factory.OnDisk("Target", "Item", "Leaf")));

            // Confirming by new name moves Source/Item and its Leaf to Target/Moved.
            await admin.Send("api/Directory/ConfirmMoveDirectoryByNewName", new { directoryId = moving, destinationDirectoryId = target, newName = "Moved" });
            Assert.True(Directory.Exists(factory.OnDisk("Target", "Moved", "Leaf")));
            // Source/Item was moved away, so a new, empty Item can be created there.
            var other = await Create(admin, "Item", source);
            // The empty Item replaces Target/Item, so the Leaf copied there earlier is gone, and
            // Source/Item no longer exists.
            var overridden = (await admin.Send("api/Directory/ConfirmOverideMoveDirectory", new { directoryId = other, destinationDirectoryId = target })).Data();
            Assert.Equal(target, overridden.GetProperty("parentDirectoryId").GetInt64());
            Assert.False(Directory.Exists(factory.OnDisk("Target", "Item", "Leaf")));
            Assert.False(Directory.Exists(factory.OnDisk("Source", "Item")));
        }

        [Fact]
        public async Task Permissions_ThroughGroupsUsersAndChildren()
        {
            var admin = await factory.Admin();
            // Directories have seven assignable permissions and documents six; the other tests
            // compare full grants against these counts.
            Assert.Equal(7, (await admin.Read("api/DirectoryPremissions/GetAllPremissionsCanApplied")).Data().GetArrayLength());
            Assert.Equal(6, (await admin.Read("api/DocumentPremissions/GetAllPremissionsCanApplied")).Data().GetArrayLength());
            var group = (await admin.Send("api/Group/CreateGroup", new { name = "Readers", companyId = 1 })).Data().Id();
            // Registering with groupId makes the new user a member of the group.
            var user = (await admin.Send("api/User/Register", new { email = "reader@archiving.local", password = "x", companyId = 1, roleId = 1, groupId = group })).Data().Id();
            var parent = await Create(admin, "Shared");
            var child = await Create(admin, "Inner", parent);
            // Granting to the group returns one row per member; the new user is its only member,
            // so rows[0] belongs to them.
            var rows = (await admin.Send("api/DirectoryPremissions/UpdateGroup", new { groupId = group, directoryId = parent, premissions = new[] { "View", "Edit" } })).Data();
            Assert.Equal(user, rows[0].GetProperty("userId").GetInt64());
            // Copying down gives the child the same permissions the user holds on the parent.
            await admin.Send($"api/DirectoryPremissions/CopyPermissionsToChildren?directoryId={parent}&selectedUserId={user}");
            var tree = await admin.Read($"api/DirectoryPremissions/GetUserDirectoriesTree?selectedUserId={user}");
            var onChild = tree.GetProperty("userDirectories").EnumerateArray().Single(u => u.GetProperty("directoryId").GetInt64() == child);
            // The permissions arrive in the order granted on the parent, giving View,Edit.
            Assert.Equal("View,Edit", string.Join(",", onChild.GetProperty("premissions").EnumerateArray()));
            // UpdateUser takes a list of user and directory entries and replaces the user's
            // permissions on each with the given ones.
            await admin.Send("api/DirectoryPremissions/UpdateUser", new[] { new { userId = user, directoryId = child, premissions = new[] { "View" } } });
            var read = (await admin.Read($"api/Directory/GetDirectoryPremission?directoryId={child}&userId={user}")).Data().GetProperty("userDirectories")[0];
            Assert.Equal("View", read.GetProperty("premissions")[0].GetString());
            Assert.Equal(1, read.GetProperty("premissions").GetArrayLength());
            await admin.Send("api/DirectoryPremissions/UpdateUser", new[] { new { userId = user, directoryId = child, premissions = new string[0] } });
            // An empty permission list removes the directory from the user's directories
            // altogether.
            Assert.DoesNotContain((await admin.Read($"api/Directory/GetUserDirectories?userId={user}")).Data().EnumerateArray(), d => d.Id() == child);
        }

        [Fact]
        public async Task DirectorySchemas_LinkAndReadBack()
        {
            var admin = await factory.Admin();
            var category = (await admin.Send("api/SchemaCategory/CreateSchemaCategory", new { name = "Kinds" })).Data().Id();
            var schema = (await admin.Send("api/Schema/CreateSchema", new { name = "Deed", schemaCategoryId = category })).Data().Id();
            var directory = await Create(admin, "Deeds");
            // This endpoint returns a bare boolean rather than a data envelope.
            Assert.True((await admin.Send("api/DirectorySchema/UpdateSchemaForChangedDirectories", new[] { new { directoryId = directory, schemaId = schema } })).GetBoolean());
            Assert.Equal("Deed", (await admin.Read($"api/DirectorySchema/GetSchemasByDirectyId?DirectyId={directory}")).Data()[0].GetProperty("schemaName").GetString());
            // GetDirectoriesSchemas returns a bare array of entries, each with a directoryId and
            // its schemas.
            var all = (await admin.Read("api/DirectorySchema/GetDirectoriesSchemas")).EnumerateArray().Single(d => d.GetProperty("directoryId").GetInt64() == directory);
            Assert.Equal(schema, all.GetProperty("schemas")[0].Id());
            // The reply bundles the directory tree and the directory-to-schema links under tree
            // and directoriesSchemas.
            var tree = await admin.Read("api/DirectorySchema/GetUserDirectoriesTree");
            Assert.Contains(tree.GetProperty("tree").EnumerateArray(), n => n.GetProperty("key").GetInt64() == directory);
            Assert.Contains(tree.GetProperty("directoriesSchemas").EnumerateArray(), d => d.GetProperty("schemas").GetArrayLength() == 1);
        }
    }
}

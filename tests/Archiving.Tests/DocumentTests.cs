/*
 * Tests the document endpoints against real files: uploads must write each file into its
 * directory's folder under the storage root, renames and moves must change those files, and
 * deletes must remove them. Upload sends a multipart form whose file content is "content of " plus
 * the file name, which lets tests compare file text and lets the search tests filter on known
 * sizes. Moving and copying follow the same clash-then-confirm flow as directories. Other tests
 * cover metadata with hot keys, downloads by path, by id and as a zip, and trash and delete.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Archiving.Tests
{
    public class DocumentTests(ApiFactory factory) : IClassFixture<ApiFactory>
    {
        /// <summary>
        /// Returns ids in the order of the response's data array, which the tests index in the
        /// order the names were passed.
        /// </summary>
        public static async Task<long[]> Upload(HttpClient client, long directoryId, params string[] names)
        {
            // Location carries the destination directory id; every file goes under the same form
            // field, files.
            var form = new MultipartFormDataContent { { new StringContent("Scan"), "AcquisitionType" }, { new StringContent(directoryId.ToString()), "Location" } };
            foreach (var name in names)
                form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes("content of " + name)), "files", name);
            var documents = (await (await client.PostAsync("api/Document/Upload", form)).Json()).Data();
            return documents.EnumerateArray().Select(d => d.Id()).ToArray();
        }

        [Fact]
        public async Task Upload_SavesTheFilesAndTheDocumentsAreRead()
        {
            var admin = await factory.Admin();
            var directory = await DirectoryTests.Create(admin, "Inbox");
            var ids = await Upload(admin, directory, "one.txt", "two.txt");
            // The stored file has exactly the uploaded bytes, at StorageRoot/Inbox/one.txt.
            Assert.Equal("content of one.txt", File.ReadAllText(factory.OnDisk("Inbox", "one.txt")));
            Assert.Contains((await admin.Read("api/Document/GetUserDocuments")).Data().EnumerateArray(), d => d.Id() == ids[1]);
            Assert.Equal("one.txt", (await admin.Read($"api/Document/GetDocument?id={ids[0]}")).Data().Name());
            Assert.Equal("two.txt", (await admin.Read($"api/Document/GetById?key={ids[1]}")).Data().Name());
            Assert.Equal(1, (await admin.Read($"api/Document/GetDocumentUsers?documentId={ids[0]}")).Data()[0].Id());
            // The name search matches part of a name: "two" finds two.txt.
            Assert.Equal(ids[1], (await admin.Read("api/Document/GetDocumentByName?documentName=two&userId=1")).Data()[0].Id());
            // The path is relative to the storage root and uses a forward slash.
            Assert.Equal("Inbox/one.txt", (await admin.Read($"api/Document/GetDocumentPath?directoryId={directory}&documentName=one.txt")).Data().GetString());
            Assert.Equal("Inbox", (await admin.Read($"api/Document/GetDocumentDirectory?docId={ids[0]}")).Data().GetProperty("directory").Name());
            // Six permissions is the full document set, so the uploader holds every one.
            Assert.Equal(6, (await admin.Read($"api/Document/GetDocumentPremissions?docId={ids[0]}")).Data().GetProperty("userDocuments")[0].GetProperty("premissions").GetArrayLength());
            // Uploading one.txt again into the same directory leaves exactly one document of that
            // name, and it carries the id of the new upload.
            var again = (await Upload(admin, directory, "one.txt"))[0];
            Assert.Equal(again, (await admin.Read("api/Document/GetUserDocuments")).Data().EnumerateArray().Single(d => d.Name() == "one.txt").Id());
        }

        [Fact]
        public async Task UpdateAndMetadata_RenameTheFileAndKeepHotKeys()
        {
            var admin = await factory.Admin();
            var id = (await Upload(admin, await DirectoryTests.Create(admin, "Edits"), "draft.txt"))[0];
            await admin.Send("api/Document/UpdateDocument", new { id, name = "final.txt" });
            // Renaming the document renames its file in the folder.
            Assert.True(File.Exists(factory.OnDisk("Edits", "final.txt")) && !File.Exists(factory.OnDisk("Edits", "draft.txt")));
            await admin.Send("api/MetaData/AddMetaData", new { documentId = id, name = "Customer", value = "ACME", isHotKey = true });
            // A metadata entry sent without isHotKey is counted but not listed as a hot key.
            await admin.Send("api/MetaData/AddMetaData", new { documentId = id, name = "Note", value = "none" });
            Assert.Equal(2, (await admin.Read($"api/MetaData/GetDocumentsMetadata?documentId={id}")).Data().GetArrayLength());
            Assert.Equal("Customer", (await admin.Read($"api/MetaData/GetDocumentMetadataHotKey?documentId={id}")).Data().EnumerateArray().Single().Name());
        }

        [Fact]
        public async Task MoveAndCopy_AnswerTheClashThenConfirmByNewNameOrOverride()
        {
            var admin = await factory.Admin();
            var from = await DirectoryTests.Create(admin, "From");
            var to = await DirectoryTests.Create(admin, "To");
            var moving = (await Upload(admin, from, "same.txt"))[0];
            var standing = (await Upload(admin, to, "same.txt"))[0];
            // The same payload with newName is reused across the clash, copy and override calls.
            var move = new { documentId = moving, destinationDirectoryId = to, newName = "renamed.txt" };
            var clash = (await admin.Send("api/Document/MoveDocument", move)).Data();
            Assert.True(clash.GetProperty("alreadyExists").GetBoolean());
            // The move is not done; the reply names the id of the document already in To.
            Assert.Equal(standing, clash.Id());
            Assert.True((await admin.Send("api/Document/CopyDocument", move)).Data().GetProperty("alreadyExists").GetBoolean());
            await admin.Send("api/Document/ConfirmCopyDocumentByNewName", move);
            // Copying by new name writes To/renamed.txt and leaves the original in From.
            Assert.True(File.Exists(factory.OnDisk("To", "renamed.txt")) && File.Exists(factory.OnDisk("From", "same.txt")));
            await admin.Send("api/Document/ConfirmOverrideCopyDocument", move);
            await admin.Send("api/Document/ConfirmMoveDocumentByNewName", new { documentId = moving, destinationDirectoryId = to, newName = "moved.txt" });
            // Moving by new name takes the file out of From and writes it as To/moved.txt.
            Assert.True(File.Exists(factory.OnDisk("To", "moved.txt")) && !File.Exists(factory.OnDisk("From", "same.txt")));
            var other = (await Upload(admin, from, "same.txt"))[0];
            // A with expression on the anonymous payload changes only documentId; the override
            // move puts the new upload into To.
            Assert.Equal(to, (await admin.Send("api/Document/ConfirmOverideMoveDocument", move with { documentId = other })).Data().GetProperty("directoryId").GetInt64());
            // The overridden document in To is gone, so GetDocument returns null data.
            Assert.Null((await admin.Read($"api/Document/GetDocument?id={standing}")).Data().GetString());
        }

        [Fact]
        public async Task Downloads_ByPathByIdAndAsZip()
        {
            var admin = await factory.Admin();
            var ids = await Upload(admin, await DirectoryTests.Create(admin, "Out"), "a.txt", "b.txt");
            // The path is relative to the storage root, as returned by GetDocumentPath.
            Assert.Equal("content of a.txt", await admin.GetStringAsync("api/Actions/download?file=Out/a.txt"));
            var byId = await admin.GetAsync($"api/Actions/downloadById?fileId={ids[1]}");
            Assert.Equal("content of b.txt", await byId.Content.ReadAsStringAsync());
            // The .txt extension gives a text/plain content type.
            Assert.Equal("text/plain", byId.Content.Headers.ContentType.MediaType);
            // The body is a bare JSON array of document ids.
            var zip = await admin.PostAsJsonAsync("api/Actions/downloadMultiFiles", ids);
            using var archive = new ZipArchive(await zip.Content.ReadAsStreamAsync());
            Assert.Equal("content of b.txt", new StreamReader(archive.GetEntry("b.txt").Open()).ReadToEnd());
            // Zip entries are named by file name, one entry per requested id.
            Assert.Equal(2, archive.Entries.Count);
        }

        [Fact]
        public async Task TrashAndDelete_TakeTheDocumentOut()
        {
            var admin = await factory.Admin();
            var ids = await Upload(admin, await DirectoryTests.Create(admin, "Bin"), "trashed.txt", "deleted.txt");
            await admin.Send("api/Document/SendDocumentToTrash", new { documentId = ids[0] });
            // A trashed document no longer turns up in the name search.
            Assert.Empty((await admin.Read("api/Document/GetDocumentByName?documentName=trashed&userId=1")).Data().EnumerateArray());
            await admin.Send($"api/Document/DeleteDocument?documentId={ids[1]}");
            Assert.False(File.Exists(factory.OnDisk("Bin", "deleted.txt")));
            // A trashed document can still be deleted, which removes its file too.
            await admin.Send($"api/Document/DeleteDocument?documentId={ids[0]}");
            Assert.False(File.Exists(factory.OnDisk("Bin", "trashed.txt")));
            Assert.DoesNotContain((await admin.Read("api/Document/GetUserDocuments")).Data().EnumerateArray(), d => ids.Contains(d.Id()));
        }
    }
}

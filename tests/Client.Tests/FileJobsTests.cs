using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.Utilities;
using Client.Infrastructure.ViewModel.File;
using Client.Tests.Harness;
using CommonServiceLocator;
using Model.WebApi;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Uploading an attachment and opening files (J16, J18, J19, J23 use these steps), and the
    /// finalizers of J2.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class FileJobsTests
    {
        /// <summary>
        /// Each call writes into a new GUID-named folder under the temp directory, so several tests
        /// can use the same file name, such as "notes.pdf", without overwriting one another; the
        /// full path of the written file is returned.
        /// </summary>
        internal static string NewLocalFile(string name, string text)
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The steps of ClientFileUploadMessageBoxViewModel.UploadAttachment below its dialogs.
        /// </summary>
        internal static async Task<FileModel> UploadAttachment(ClientHost host, string path)
        {
            var progress = new List<double>();
            // UploadFile runs on a pool thread through StartNew, and every progress fraction it
            // reports is appended to the list.
            var cloud = await Task.Factory.StartNew(() => FileTransferUtilities.UploadFile(path, progress.Add));
            // The last reported fraction must be 1.0, meaning the upload reported completion; Last
            // throws if nothing was reported at all.
            Assert.Equal(1.0, progress.Last());
            var registration = new JsonAttachmentRegistrationModel();
            // The local file name becomes the attachment's name, which the first test expects back
            // unchanged.
            registration.FillWithCloudProcessInfoModel(cloud, "teacher1", Path.GetFileName(path));
            var attachments = host.Resolve<IAttachmentWebApiService>();
            var result = await attachments.RegisterAttachment(registration, "c1");
            // The registration answer is only used for its FileId; the full model, with size, type
            // and preview url, comes from this second call.
            return await attachments.GetAttachmentFileById(result.FileId);
        }

        [Fact]
        public async Task UploadedFile_IsRegisteredAsAnAttachment_AndCanBeFetchedById()
        {
            var host = new ClientHost();
            await host.LogIn("teacher1", "123456");
            // A non-ASCII file name checks that the name survives the upload, registration and
            // fetch round trip.
            var path = NewLocalFile("教学大纲.pdf", "syllabus");

            var attachment = await UploadAttachment(host, path);

            Assert.Equal("教学大纲.pdf", attachment.Name);
            // The registered size must equal the byte length of the local file, here the UTF-8
            // text "syllabus".
            Assert.Equal(new FileInfo(path).Length, attachment.Size);
            Assert.Equal("application/pdf", attachment.TypePreview);
            Assert.False(string.IsNullOrEmpty(attachment.UrlPreview));
        }

        [Fact]
        public async Task FileOpenedTwiceForPreview_IsDownloadedOnce_ThenTakenFromTheCache_ButACopyLandsWhereChosen()
        {
            var host = new ClientHost();
            await host.LogIn("teacher1", "123456");
            var file = new FileViewModel();
            // An upper-case extension, so the url the download uses gets ".pdf" appended.
            file.FillWithModel(await UploadAttachment(host, NewLocalFile("notes.PDF", "preview me")));
            var downloads = host.Resolve<IFileDownloadService>();
            var firstDestination = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var secondDestination = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            var first = await downloads.DownloadResource(new DownloadTaskModel { File = file, Mode = DownloadMode.ForClientPreview, Destination = firstDestination });
            var second = await downloads.DownloadResource(new DownloadTaskModel { File = file, Mode = DownloadMode.ForClientPreview, Destination = secondDestination });

            Assert.Equal("preview me", File.ReadAllText(first.FullName));
            // The second preview request returns the very file the first one wrote, so the second
            // destination is never created.
            Assert.Equal(first.FullName, second.FullName);
            Assert.False(File.Exists(secondDestination));
            var chosen = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            // BuildForDownloading makes a plain download task for the chosen path, and that path
            // is written even though a preview copy is already cached.
            var copy = await downloads.DownloadResource(DownloaderBuilder.DefaultDownloader().BuildForDownloading(file, chosen));
            Assert.Equal(chosen, copy.FullName);
            Assert.Equal("preview me", File.ReadAllText(chosen));
        }

        [Fact]
        public async Task CopyThatCannotBeWritten_Throws_AndLeavesThePreviewCacheAlone()
        {
            var host = new ClientHost();
            await host.LogIn("teacher1", "123456");
            var file = new FileViewModel();
            file.FillWithModel(await UploadAttachment(host, NewLocalFile("notes.pdf", "preview me")));
            var downloads = host.Resolve<IFileDownloadService>();
            var preview = await downloads.DownloadResource(new DownloadTaskModel { File = file, Mode = DownloadMode.ForClientPreview, Destination = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) });

            // The GUID folder in this path is never created, so writing the copy there fails.
            var copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "notes.pdf");

            await Assert.ThrowsAsync<IOException>(() => downloads.DownloadResource(DownloaderBuilder.DefaultDownloader().BuildForDownloading(file, copy)));
            // The concrete service exposes State, which must read Failed after the IOException has
            // propagated.
            Assert.Equal(DownloadState.Failed, ((Client.Service.FileDownloadService)downloads).State);
            // A preview request whose Destination is the unwritable path still returns the earlier
            // cached file, which shows the failed copy left the cache record in place.
            Assert.Equal(preview.FullName, (await downloads.DownloadResource(new DownloadTaskModel { File = file, Mode = DownloadMode.ForClientPreview, Destination = copy })).FullName);
        }

        [Fact]
        public async Task Finalizers_StopTheHubConnection_AndSaveTheCacheRecords()
        {
            var host = new ClientHost();
            await host.LogIn("student1", "123456");
            var repository = host.Resolve<IFileRepositoryService>();
            var cached = NewLocalFile("cached.xps", "x");
            repository.EnqueueNewRecord("/files/1/cached.xps", cached);
            // The hub proxy is taken before the finalizers run so that it can be invoked after
            // they have stopped it.
            var hub = ((Client.Service.ClientTokenService)host.Resolve<IClientTokenService>()).GetMoocHubProxy();

            // Every IFinalizer the service locator knows is awaited in turn.
            foreach (var finalizer in ServiceLocator.Current.GetAllInstances<IFinalizer>())
            {
                await finalizer.TaskToFinalize();
            }

            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => hub.Invoke("Ping"));
            Assert.Contains("disconnected", error.Message);
            // The records are written to "filerepo.dll" beside the service's assembly; the test
            // only checks that the cached file's local path appears in that text.
            var recordFile = Path.Combine(Path.GetDirectoryName(typeof(Client.Service.FileRepositoryService).Assembly.Location), "filerepo.dll");
            Assert.Contains(cached, File.ReadAllText(recordFile));
        }

        [Fact]
        public async Task ImageMissingOnTheFileService_CallsTheFailureDelegate()
        {
            // The host is built only so the server is running and the configuration and container
            // are set up for FileDownloader.
            new ClientHost();
            var failed = false;

            new FileDownloader().DownloadImage("/files/none/missing.png", null, path => { }, () => failed = true, null);

            await Wait.Until(() => failed);
        }

        [Fact]
        public void CacheRecord_IsFoundByItsUrl_AndDroppedOnceItsFileIsGone()
        {
            var host = new ClientHost();
            var repository = host.Resolve<IFileRepositoryService>();
            var path = NewLocalFile("a.png", "png");
            repository.EnqueueNewRecord("/files/9/a.png", path);

            Assert.True(repository.CheckFileExist("/files/9/a.png").Exsited);
            // A url with no enqueued record is not found, although a file with the same folder
            // exists.
            Assert.False(repository.CheckFileExist("/files/9/b.png").Exsited);
            File.Delete(path);
            // Once the recorded file is deleted, the same url no longer reads as existing.
            Assert.False(repository.CheckFileExist("/files/9/a.png").Exsited);
        }
    }
}

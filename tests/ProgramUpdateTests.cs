using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
using Xunit;

namespace Landeno.Catalogues.Update.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own temp folder, server
    /// and program copies.
    /// </summary>
    public sealed class ProgramUpdateTests : IDisposable
    {
        private readonly UpdateServer m_Server = new UpdateServer();
        private readonly string m_CatalogueFile;
        private readonly string m_UpdateFolder;
        /// <summary>
        /// The setup bytes are kept so that Release can state their exact size and checksum, and so
        /// a test can seed the update folder with an identical copy.
        /// </summary>
        private readonly byte[] m_Setup;

        public ProgramUpdateTests()
        {
            string folder = Temp.Folder();
            // The catalogue sleeps 30 seconds after logging its start, so it is still running when
            // the manager has to close it.
            m_CatalogueFile = Programs.Build(Path.Combine(folder, "Catalogue.exe"), "1.2.0.0", Programs.Sleep);
            m_UpdateFolder = Path.Combine(folder, "Update");
            m_Setup = File.ReadAllBytes(Programs.Build(Path.Combine(folder, "Setup.exe"), "2.0.0.0", "return 0;"));
            m_Server.Put("Setup.exe", m_Setup);
        }

        public void Dispose()
        {
            // Catalogues restarted by the manager are not started by the test, so every run is
            // found through the catalogue's run log.
            Programs.KillAll(m_CatalogueFile);
            m_Server.Dispose();
        }

        /// <summary>
        /// Matches the published setup's size and MD5 checksum, so unless a test changes other
        /// fields, only the version decides the outcome.
        /// </summary>
        private CatalogueUpdateReleaseInformation Release(string version)
        {
            return new CatalogueUpdateReleaseInformation
            {
                Url = m_Server.Url.TrimEnd('/'),
                Version = version,
                FileName = "Setup.exe",
                FileSize = m_Setup.Length,
                FileChecksum = UpdateData.Checksum(m_Setup)
            };
        }

        /// <summary>
        /// A byte array is published as it is; any other object is serialized with BinaryFormatter
        /// first. The attach hook runs before StartUpdate, so it is in place for the first events.
        /// </summary>
        private EventLog Run(object release, Process catalogue, Action<StandardCatalogueUpdateManager> attach = null)
        {
            byte[] data = release as byte[] ?? UpdateData.Serialize(release);
            StandardCatalogueUpdateManager manager = new StandardCatalogueUpdateManager(m_Server.Put("release.dat", data), catalogue.Id, m_CatalogueFile, "", m_UpdateFolder);
            // The log must subscribe before StartUpdate, or the earliest events could go
            // unrecorded.
            EventLog log = new EventLog(manager);
            if (attach != null)
                attach(manager);
            manager.StartUpdate();
            // Fails the test if neither Finished nor Aborted arrives within 60 seconds.
            log.Wait();
            return log;
        }

        private string[] SetupRuns()
        {
            // With atLeast 0 the log is read once without waiting, so a setup that never ran gives
            // an empty array.
            return Programs.Runs(Path.Combine(m_UpdateFolder, "Setup.exe"), 0);
        }

        [Fact]
        public void DownloadsAndRunsANewerSetupAndRestartsTheCatalogue()
        {
            Process catalogue = Programs.Start(m_CatalogueFile);
            EventLog log = Run(Release("2.0.0.0"), catalogue);

            // Names leaves out progress events, whose number depends on the download, so this
            // sequence is fixed.
            Assert.Equal(new[] { "Starting", "DownloadRequest", "DownloadFinished", "CatalogueUpdateRequest", "CatalogueClosing", "CatalogueClosed",
                "CatalogueSetupStarting", "CatalogueSetupFinished", "CatalogueStarting", "CatalogueStarted", "Finished" }, log.Names());
            Assert.Equal(FinishStatus.UpdateFinished, log.Last<FinishEventArgs>("Finished").Status);
            Assert.Contains("DownloadProgressChanged", log.Names(true));
            // Every progress event must come before DownloadFinished.
            Assert.True(log.Names(true).LastIndexOf("DownloadProgressChanged") < log.Names(true).IndexOf("DownloadFinished"));
            Assert.Single(SetupRuns());
            // The catalogue the test started must have been closed within five seconds.
            Assert.True(catalogue.WaitForExit(5000));
            // Expects two logged catalogue runs, the test's start and the restart after setup;
            // Runs waits up to about ten seconds for the second line.
            Assert.Equal(2, Programs.Runs(m_CatalogueFile, 2).Length);
        }

        [Fact]
        public void UpdatesOnlyToANewerVersionWithinItsCutOffDate()
        {
            // The release has the same version as the running catalogue, so the manager finishes
            // at once, with no download events.
            EventLog log = Run(Release("1.2.0.0"), Programs.Start(m_CatalogueFile));
            Assert.Equal(new[] { "Starting", "Finished" }, log.Names());
            Assert.Equal(FinishStatus.UpdateNotNecessary, log.Last<FinishEventArgs>("Finished").Status);

            CatalogueUpdateReleaseInformation release = Release("2.0.0.0");
            release.IgnoreReleaseCutOffDate = false;
            release.ReleaseCutOffDate = DateTime.Now.AddDays(-1);
            log = Run(release, Programs.Start(m_CatalogueFile));
            Assert.Equal(new[] { "Starting", "Aborted" }, log.Names());
            Assert.Equal(AbortReason.UpdateCriterion, log.Last<AbortEventArgs>("Aborted").Reason);
        }

        [Fact]
        public void TakesAConsistentSetupFromTheUpdateFolderWithoutDownload()
        {
            Directory.CreateDirectory(m_UpdateFolder);
            // The seeded copy has the expected size and checksum; the server's Hits then proves
            // that Setup.exe was never requested.
            File.WriteAllBytes(Path.Combine(m_UpdateFolder, "Setup.exe"), m_Setup);
            EventLog log = Run(Release("2.0.0.0"), Programs.Start(m_CatalogueFile));
            Assert.Equal(FinishStatus.UpdateFinished, log.Last<FinishEventArgs>("Finished").Status);
            Assert.DoesNotContain("DownloadRequest", log.Names());
            Assert.False(m_Server.Hits.ContainsKey("Setup.exe"));
            Assert.Single(SetupRuns());
        }

        [Fact]
        public void RunsNoSetupWhoseChecksumDoesNotMatch()
        {
            CatalogueUpdateReleaseInformation release = Release("2.0.0.0");
            // This checksum belongs to different data than the served setup, so the check after
            // the download fails.
            release.FileChecksum = UpdateData.Checksum(new byte[0]);
            Process catalogue = Programs.Start(m_CatalogueFile);
            EventLog log = Run(release, catalogue);
            Assert.Equal(new[] { "Starting", "DownloadRequest", "DownloadFinished", "Error", "Aborted" }, log.Names());
            Assert.Equal(ErrorType.InvalidChecksum, log.Last<ErrorEventArgs>("Error").Type);
            Assert.Empty(SetupRuns());
            // After the failed check the catalogue is still running.
            Assert.False(catalogue.HasExited);
        }

        [Fact]
        public void ReadsASoapReleaseFile()
        {
            MemoryStream stream = new MemoryStream();
            new SoapFormatter().Serialize(stream, Release("2.0.0.0"));
            // Cancelling inside DownloadRequest stops the update before the setup is fetched, yet
            // the request already carries the parsed release as Optional, which shows the SOAP
            // file was read.
            EventLog log = Run(stream.ToArray(), Programs.Start(m_CatalogueFile), manager => manager.DownloadRequest += (sender, e) => manager.Cancel());
            Assert.Equal("2.0.0.0", ((CatalogueUpdateReleaseInformation)log.Last<RequestEventArgs>("DownloadRequest").Optional).Version);
            Assert.Equal(AbortReason.UserAbort, log.Last<AbortEventArgs>("Aborted").Reason);
            Assert.False(m_Server.Hits.ContainsKey("Setup.exe"));
        }

        [Fact]
        public void RefusesABinaryOrSoapReleaseFileOfAnotherType()
        {
            MemoryStream stream = new MemoryStream();
            new SoapFormatter().Serialize(stream, new Version(2, 0));
            // A Version object in either BinaryFormatter or SOAP form must end in an Exception
            // error and an abort.
            foreach (byte[] release in new[] { UpdateData.Serialize(new Version(2, 0)), stream.ToArray() })
            {
                EventLog log = Run(release, Programs.Start(m_CatalogueFile));
                Assert.Equal(new[] { "Starting", "Error", "Aborted" }, log.Names());
                Assert.Equal(ErrorType.Exception, log.Last<ErrorEventArgs>("Error").Type);
            }
        }

        [Fact]
        public void RefusesARedirectWithABadChecksum()
        {
            string releaseUrl = m_Server.Put("real.dat", UpdateData.Serialize(Release("2.0.0.0")));
            // UrlCheckSum is computed from other text, so the redirect is refused before real.dat
            // is ever requested.
            EventLog log = Run(new UrlRedirectInformation { Url = releaseUrl, UrlCheckSum = UpdateData.Checksum(Encoding.UTF8.GetBytes("elsewhere")) }, Programs.Start(m_CatalogueFile));
            Assert.Equal(new[] { "Starting", "Error", "Aborted" }, log.Names());
            Assert.Equal(ErrorType.InvalidChecksum, log.Last<ErrorEventArgs>("Error").Type);
            Assert.False(m_Server.Hits.ContainsKey("real.dat"));
        }
    }
}

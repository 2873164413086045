using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Mono.Unix;
using Xunit;

namespace Landeno.Catalogues.Update.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test method and disposes it afterwards, so every test
    /// gets its own server, folder and database.
    /// </summary>
    public sealed class DatabaseUpdateTests : IDisposable
    {
        /// <summary>
        /// Put returns the URL under which the bytes are served, and Hits counts the requests made
        /// for each name.
        /// </summary>
        private readonly UpdateServer m_Server = new UpdateServer();
        private readonly string m_CatalogueFile;
        private readonly string m_UpdateFolder;
        /// <summary>
        /// The database sits in a Data subfolder beside the catalogue, so a relative name such as
        /// "../outside.db" would land in the catalogue's folder.
        /// </summary>
        private readonly string m_DatabaseFile;

        public DatabaseUpdateTests()
        {
            string folder = Temp.Folder();
            m_CatalogueFile = Programs.Build(Path.Combine(folder, "Catalogue.exe"), "1.2.0.0", Programs.Sleep);
            m_UpdateFolder = Path.Combine(folder, "Update");
            m_DatabaseFile = Path.Combine(folder, "Data", "catalogue.db");
            Directory.CreateDirectory(Path.GetDirectoryName(m_DatabaseFile));
            File.WriteAllText(m_DatabaseFile, "old database");
        }

        public void Dispose()
        {
            Programs.KillAll(m_CatalogueFile);
            m_Server.Dispose();
        }

        /// <summary>
        /// Builds the entry from the served bytes themselves, so its size and checksum pass the
        /// manager's check unless a test overwrites OriginFileChecksum afterwards.
        /// </summary>
        private CatalogueDatabaseUpdateFileInformation ServeFile(CatalogueDatabaseUpdateFileType type, string originFileName, string downloadName, byte[] data)
        {
            return new CatalogueDatabaseUpdateFileInformation
            {
                UpdateFileType = type,
                OriginFileName = originFileName,
                DownloadUrl = m_Server.Put(downloadName, data),
                OriginFileSize = data.Length,
                OriginFileChecksum = UpdateData.Checksum(data)
            };
        }

        /// <summary>
        /// Called with no files, this gives an update with an empty file list, for tests where only
        /// the choice of update matters.
        /// </summary>
        private static CatalogueDatabaseUpdateInformation Update(params CatalogueDatabaseUpdateFileInformation[] files)
        {
            return new CatalogueDatabaseUpdateInformation { UpdateFiles = files.ToList() };
        }

        private string ServeIndex(string name, Dictionary<string, object> updates)
        {
            return m_Server.Put(name, UpdateData.Serialize(new CatalogueDatabaseUpdateIndex(updates)));
        }

        private string ServeIndex(CatalogueDatabaseUpdateInformation update)
        {
            // Under the key "200 1.0" the update is newer than 50 and has the catalogue's major
            // version 1, so it is always the one chosen.
            return ServeIndex("index.dat", new Dictionary<string, object> { { "200 1.0", update } });
        }

        private StandardCatalogueDatabaseUpdateManager Manager(string indexUrl, Process catalogue)
        {
            // The catalogue's process id is handed over so that the manager can close and restart
            // that very process.
            return new StandardCatalogueDatabaseUpdateManager(indexUrl, catalogue.Id, m_CatalogueFile, "", m_UpdateFolder, m_DatabaseFile, 50) { WaitClosing = 0 };
        }

        [Fact]
        public void InstallsTheNewestMatchingUpdateAndRestartsTheCatalogue()
        {
            byte[] database = Encoding.UTF8.GetBytes("new database 200");
            CatalogueDatabaseUpdateInformation update = Update(
                ServeFile(CatalogueDatabaseUpdateFileType.Database, "catalogue.db", "database200.dat", database),
                ServeFile(CatalogueDatabaseUpdateFileType.File, "readme.txt", "readme200.txt", Encoding.UTF8.GetBytes("read me")));
            // Traced with a start of 50 and catalogue version 1.2: "100 1.0" and "200 1.0" are
            // both newer and of major version 1, "300 2.0" is of major 2, so "200 1.0" is chosen
            // and the other two are never downloaded.
            string indexUrl = ServeIndex("index.dat", new Dictionary<string, object>
            {
                { "100 1.0", Update(ServeFile(CatalogueDatabaseUpdateFileType.Database, "catalogue.db", "database100.dat", Encoding.UTF8.GetBytes("100"))) },
                { "200 1.0", update },
                { "300 2.0", Update(ServeFile(CatalogueDatabaseUpdateFileType.Database, "catalogue.db", "database300.dat", Encoding.UTF8.GetBytes("300"))) }
            });
            Process catalogue = Programs.Start(m_CatalogueFile);
            StandardCatalogueDatabaseUpdateManager manager = Manager(indexUrl, catalogue);
            EventLog log = new EventLog(manager);

            manager.StartUpdate();
            log.Wait();

            // The update holds two files, so DownloadRelevantUpdateFileFinished comes twice. The
            // catalogue is closed before the database is replaced and started again after it.
            Assert.Equal(new[] { "Starting", "DownloadIndexInfoFileFinished", "ReportRelevantUpdate", "DownloadRelevantUpdateRequest", "DownloadRelevantUpdateStarting",
                "DownloadRelevantUpdateFileFinished", "DownloadRelevantUpdateFileFinished", "CatalogueDatabaseUpdateRequest", "CatalogueClosing", "CatalogueClosed",
                "CatalogueDatabaseUpdateStarting", "CatalogueStarting", "CatalogueStarted", "Finished" }, log.Names());
            Assert.Equal(FinishStatus.UpdateFinished, log.Last<FinishEventArgs>("Finished").Status);
            Assert.Equal(database, File.ReadAllBytes(m_DatabaseFile));
            // The installed database must not be writable by other users.
            Assert.False(new UnixFileInfo(m_DatabaseFile).FileAccessPermissions.HasFlag(FileAccessPermissions.OtherWrite));
            Assert.Equal("read me", File.ReadAllText(Path.Combine(Path.GetDirectoryName(m_CatalogueFile), "readme.txt")));
            // The first catalogue process must have ended, and together with the restart the
            // catalogue has run twice.
            Assert.True(catalogue.WaitForExit(5000));
            Assert.Equal(2, Programs.Runs(m_CatalogueFile, 2).Length);
            // Downloaded files are removed from the update folder once they are installed.
            Assert.Empty(Directory.GetFiles(m_UpdateFolder, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void EndsWithoutUpdateWhenServerOrIndexOrNewerUpdateIsMissing()
        {
            // The server is stopped before its URL is used, so the connection is refused and the
            // run ends with a ConnectingUrl error.
            UpdateServer stopped = new UpdateServer();
            stopped.Dispose();
            StandardCatalogueDatabaseUpdateManager manager = Manager(stopped.Url + "index.dat", Programs.Start(m_CatalogueFile));
            EventLog log = new EventLog(manager);
            manager.StartUpdate();
            log.Wait();
            Assert.Equal(new[] { "Starting", "Error", "Aborted" }, log.Names());
            Assert.Equal(ErrorType.ConnectingUrl, log.Last<ErrorEventArgs>("Error").Type);

            // Nothing has been put under index.dat on the live server yet, and a missing index
            // ends the run as UpdateNotNecessary, not as an error.
            manager.UpdateIndexInfoFileUrl = m_Server.Url + "index.dat";
            log = new EventLog(manager);
            manager.StartUpdate();
            log.Wait();
            Assert.Equal(FinishStatus.UpdateNotNecessary, log.Last<FinishEventArgs>("Finished").Status);

            // "50 1.0" is not newer than the start of 50, and "100 2.0" is of another major
            // version, so no entry matches.
            manager.UpdateIndexInfoFileUrl = ServeIndex("index.dat", new Dictionary<string, object> { { "50 1.0", Update() }, { "100 2.0", Update() } });
            log = new EventLog(manager);
            manager.StartUpdate();
            log.Wait();
            Assert.Equal(new[] { "Starting", "DownloadIndexInfoFileFinished", "Finished" }, log.Names());
            Assert.Equal(FinishStatus.UpdateNotNecessary, log.Last<FinishEventArgs>("Finished").Status);
        }

        [Fact]
        public void FollowsARedirectOnlyWithItsChecksum()
        {
            string indexUrl = ServeIndex(Update());
            // The checksum covers the UTF-8 bytes of the target URL itself.
            string redirectUrl = m_Server.Put("redirect.dat", UpdateData.Serialize(new UrlRedirectInformation { Url = indexUrl, UrlCheckSum = UpdateData.Checksum(Encoding.UTF8.GetBytes(indexUrl)) }));
            StandardCatalogueDatabaseUpdateManager manager = Manager(redirectUrl, Programs.Start(m_CatalogueFile));
            EventLog log = new EventLog(manager);
            // Cancelling at the download request ends the run right after the redirect and index
            // have been handled.
            manager.DownloadRelevantUpdateRequest += (sender, e) => manager.Cancel();
            manager.StartUpdate();
            log.Wait();
            Assert.Equal(new[] { "Starting", "ReceivedRedirectInformation", "DownloadIndexInfoFileFinished", "ReportRelevantUpdate", "DownloadRelevantUpdateRequest", "Aborted" }, log.Names());

            // Putting redirect.dat again replaces what was served before. The checksum of empty
            // bytes cannot match the URL, so the index is never fetched.
            manager.UpdateIndexInfoFileUrl = m_Server.Put("redirect.dat", UpdateData.Serialize(new UrlRedirectInformation { Url = indexUrl, UrlCheckSum = UpdateData.Checksum(new byte[0]) }));
            log = new EventLog(manager);
            manager.StartUpdate();
            log.Wait();
            Assert.Equal(new[] { "Starting", "Error", "Aborted" }, log.Names());
            Assert.Equal(ErrorType.InvalidChecksum, log.Last<ErrorEventArgs>("Error").Type);
        }

        [Fact]
        public void RefusesAnIndexThatHoldsATypeOtherThanUpdateInformation()
        {
            // The valid "200 1.0" entry does not save the index. The binder refuses System.Version
            // because it is neither in the library assembly nor one of the listed collection
            // types, so the whole index fails to read.
            string indexUrl = ServeIndex("index.dat", new Dictionary<string, object>
            {
                { "200 1.0", Update(ServeFile(CatalogueDatabaseUpdateFileType.Database, "catalogue.db", "database.dat", Encoding.UTF8.GetBytes("new database"))) },
                { "100 1.0", new Version(1, 0) }
            });
            StandardCatalogueDatabaseUpdateManager manager = Manager(indexUrl, Programs.Start(m_CatalogueFile));
            EventLog log = new EventLog(manager);
            manager.StartUpdate();
            log.Wait();
            Assert.Equal(new[] { "Starting", "Error", "Aborted" }, log.Names());
            // The SerializationException from the binder is reported as an Error of type
            // Exception, and the database stays as it was.
            Assert.Equal(ErrorType.Exception, log.Last<ErrorEventArgs>("Error").Type);
            Assert.Equal("old database", File.ReadAllText(m_DatabaseFile));
        }

        [Fact]
        public void InstallsNoFileOutsideItsFolder()
        {
            string outsideFile = Path.Combine(Temp.Folder(), "outside.txt");
            // One entry climbs out with "../" and the other names an absolute path. Both must be
            // refused and the update aborted.
            StandardCatalogueDatabaseUpdateManager manager = Manager(ServeIndex(Update(
                ServeFile(CatalogueDatabaseUpdateFileType.Database, "../outside.db", "database.dat", Encoding.UTF8.GetBytes("new database")),
                ServeFile(CatalogueDatabaseUpdateFileType.File, outsideFile, "file.txt", Encoding.UTF8.GetBytes("new file")))), Programs.Start(m_CatalogueFile));
            EventLog log = new EventLog(manager);
            manager.StartUpdate();
            log.Wait();
            Assert.Equal(FinishStatus.UpdateAborted, log.Last<FinishEventArgs>("Finished").Status);
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(m_DatabaseFile), "..", "outside.db")));
            Assert.False(File.Exists(outsideFile));
        }

        [Fact]
        public void StopsAfterMaxRetriesOfAFileWithAWrongChecksum()
        {
            CatalogueDatabaseUpdateFileInformation file = ServeFile(CatalogueDatabaseUpdateFileType.Database, "catalogue.db", "database.dat", Encoding.UTF8.GetBytes("new database"));
            // The checksum of empty bytes never matches the served content, so every download of
            // this file fails its check.
            file.OriginFileChecksum = UpdateData.Checksum(new byte[0]);
            StandardCatalogueDatabaseUpdateManager manager = Manager(ServeIndex(Update(file)), Programs.Start(m_CatalogueFile));
            manager.MaxRetries = 3;
            EventLog log = new EventLog(manager);
            manager.StartUpdate();
            log.Wait();
            // Waits before counting so that a request arriving after Aborted would still show in
            // the hit count.
            Thread.Sleep(500);
            Assert.Equal("Aborted", log.Names().Last());
            Assert.Equal(AbortReason.Error, log.Last<AbortEventArgs>("Aborted").Reason);
            // With MaxRetries at 3 the file is fetched exactly three times before the run gives
            // up.
            Assert.Equal(3, manager.NumberOfRetries);
            Assert.Equal(3, m_Server.Hits["database.dat"]);
            Assert.Equal("old database", File.ReadAllText(m_DatabaseFile));

            log = new EventLog(manager);
            manager.StartUpdate();
            log.Wait();
            Assert.Equal(AbortReason.Error, log.Last<AbortEventArgs>("Aborted").Reason);
            // A second run on the same manager tries three more times, 3 + 3 = 6, so the retry
            // count starts again for each run.
            Assert.Equal(6, m_Server.Hits["database.dat"]);
        }

        [Fact]
        public void CancelFromTheDownloadRequestInstallsNothing()
        {
            StandardCatalogueDatabaseUpdateManager manager = Manager(ServeIndex(Update(ServeFile(CatalogueDatabaseUpdateFileType.Database, "catalogue.db", "database.dat", Encoding.UTF8.GetBytes("new database")))), Programs.Start(m_CatalogueFile));
            EventLog log = new EventLog(manager);
            manager.DownloadRelevantUpdateRequest += (sender, e) => manager.Cancel();
            manager.StartUpdate();
            log.Wait();
            Assert.Equal(AbortReason.UserAbort, log.Last<AbortEventArgs>("Aborted").Reason);
            // Cancelled before any download, so the database file is never requested from the
            // server.
            Assert.False(m_Server.Hits.ContainsKey("database.dat"));
            Assert.Equal("old database", File.ReadAllText(m_DatabaseFile));
        }

        [Fact]
        public void WaitsForDialuxToCloseWhereTheUpdateAsksForIt()
        {
            // A copy of sleep named DIALux gives a running process with that name for the DIALux
            // check to find. It runs for 30 seconds.
            string dialux = Path.Combine(Temp.Folder(), "DIALux");
            File.Copy("/bin/sleep", dialux);
            Process dialuxProcess = Process.Start(new ProcessStartInfo(dialux, "30") { UseShellExecute = false });
            try
            {
                CatalogueDatabaseUpdateInformation update = Update(ServeFile(CatalogueDatabaseUpdateFileType.Database, "catalogue.db", "database.dat", Encoding.UTF8.GetBytes("new database")));
                update.DialuxCloseRequired = true;
                Process catalogue = Programs.Start(m_CatalogueFile);
                StandardCatalogueDatabaseUpdateManager manager = Manager(ServeIndex(update), catalogue);
                EventLog log = new EventLog(manager);
                manager.DialuxClosingRequest += (sender, e) => manager.Cancel();
                manager.StartUpdate();
                log.Wait();
                // The closing request is answered by Cancel, so the run aborts right after it.
                Assert.Equal(new[] { "CatalogueDatabaseUpdateRequest", "DialuxClosingRequest", "Aborted" }, log.Names().Skip(log.Names().Count - 3));
                Assert.Equal(AbortReason.UserAbort, log.Last<AbortEventArgs>("Aborted").Reason);
                // The abort comes before the catalogue is closed, so it keeps running and the
                // database is untouched.
                Assert.False(catalogue.HasExited);
                Assert.Equal("old database", File.ReadAllText(m_DatabaseFile));
            }
            finally
            {
                dialuxProcess.Kill();
            }
        }

        [Fact]
        public void RestoresTheBackupWhenAnExecutableFails()
        {
            // The built patch writes "changed" into the file given as its first argument and exits
            // with code 1.
            string program = Programs.Build(Path.Combine(Temp.Folder(), "patch.exe"), "1.0.0.0", "File.WriteAllText(a[0], \"changed\"); return 1;");
            StandardCatalogueDatabaseUpdateManager manager = Manager(ServeIndex(Update(ServeFile(CatalogueDatabaseUpdateFileType.Executable, "patch.exe", "patch.exe", File.ReadAllBytes(program)))), Programs.Start(m_CatalogueFile));
            EventLog log = new EventLog(manager);
            manager.StartUpdate();
            log.Wait();
            Assert.Equal(FinishStatus.UpdateAborted, log.Last<FinishEventArgs>("Finished").Status);
            // The patch is run from the update folder with the database path as its last argument.
            Assert.EndsWith(" " + m_DatabaseFile, Programs.Runs(Path.Combine(m_UpdateFolder, "patch.exe"), 1).Single());
            // After the failed exit the database is restored from the backup and the backup folder
            // is emptied.
            Assert.Equal("old database", File.ReadAllText(m_DatabaseFile));
            Assert.Empty(Directory.GetFiles(Path.Combine(m_UpdateFolder, "Backup")));
        }
    }
}

/*
 * Tests three parts on their own: choosing the relevant update from an index, reading an
 * executable's version and process, and the permission tools, whose effect depends on whether the
 * tests run as root.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Mono.Unix;
using Mono.Unix.Native;
using Xunit;

namespace Landeno.Catalogues.Update.Tests
{
    public class PartsTests
    {
        [Fact]
        public void RelevantUpdatesTakesTheNewestOfTheSameMajorVersionAboveTheTimestamp()
        {
            // Entries are listed out of timestamp order, so the choice cannot rely on insertion
            // order.
            CatalogueDatabaseUpdateIndex index = new CatalogueDatabaseUpdateIndex(new Dictionary<string, object>
            {
                { "100 1.0", "100" }, { "300 1.5", "300" }, { "200 1.0", "200" }, { "400 2.0", "400" }
            });
            // At 150 with major version 1, "200 1.0" and "300 1.5" are both candidates, and the
            // newest, 300, wins.
            Assert.Equal("300", index.RelevantUpdates("1.2.0.0", 150));
            // At 300 nothing is strictly newer, so nothing is chosen.
            Assert.Null(index.RelevantUpdates("1.2.0.0", 300));
            Assert.Null(index.RelevantUpdates("3.0", 0));
            Assert.Null(index.RelevantUpdates("", 0));
            // A negative timestamp yields no update even though every major-1 entry is newer.
            Assert.Null(index.RelevantUpdates("1.0", -1));
            Assert.Null(new CatalogueDatabaseUpdateIndex().RelevantUpdates("1.0", 0));
        }

        [Fact]
        public void CatalogueExecutableInformationReadsVersionAndProcess()
        {
            string folder = Temp.Folder();
            string managed = Programs.Build(Path.Combine(folder, "Catalogue.exe"), "1.2.3.4", "return 0;");
            Assert.Equal("1.2.3.4", new CatalogueExecutableInformation(managed, "").Version);

            string native = Path.Combine(folder, "LandenoCat");
            File.Copy("/bin/sleep", native);
            // A copy of sleep named LandenoCat runs so that ProcessId can find it by its
            // executable.
            Process process = Process.Start(new ProcessStartInfo(native, "30") { UseShellExecute = false });
            try
            {
                Assert.Equal(process.Id, new CatalogueExecutableInformation { Executable = native }.ProcessId);
            }
            finally
            {
                process.Kill();
            }
        }

        [Fact]
        public void PermissionToolsOpenAFileAsAdministratorAndAFolderWithoutWriteAccess()
        {
            bool administrator = Syscall.geteuid() == 0;
            string folder = Temp.Folder();
            string file = Path.Combine(folder, "catalogue.db");
            File.WriteAllText(file, "");
            // The file is left read-only and the folder loses write access, so both tools have
            // something to change.
            new UnixFileInfo(file).FileAccessPermissions = FileAccessPermissions.UserRead;
            new UnixDirectoryInfo(folder).FileAccessPermissions = FileAccessPermissions.UserRead | FileAccessPermissions.UserExecute;

            PermissionTools.SetFilePermissionIfRequired(file);
            PermissionTools.SetFolderPermissionIfRequired(folder);

            // As root only the file gains owner write and the folder stays read and execute.
            // Otherwise the file stays read-only and the folder gains full owner rights.
            Assert.Equal(administrator ? FileAccessPermissions.UserRead | FileAccessPermissions.UserWrite : FileAccessPermissions.UserRead, new UnixFileInfo(file).FileAccessPermissions);
            Assert.Equal(administrator ? FileAccessPermissions.UserRead | FileAccessPermissions.UserExecute : FileAccessPermissions.UserReadWriteExecute, new UnixDirectoryInfo(folder).FileAccessPermissions);
        }
    }
}

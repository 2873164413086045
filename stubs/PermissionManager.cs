// Stand-in for the maker's PermissionManager (not to be had): file and folder permissions through Mono's Mono.Posix.
using Mono.Unix;
using Mono.Unix.Native;

namespace PermissionManager
{
    /// <summary>
    /// File and folder permissions.
    /// </summary>
    public class Functions
    {
        /// <summary>
        /// True when the current user may write to the folder.
        /// </summary>
        public bool FolderWriteAccess(string folder)
        {
            return Syscall.access(folder, AccessModes.W_OK) == 0;
        }

        /// <summary>
        /// Gives everyone read, write and entry on the folder.
        /// </summary>
        public void SetPermissionToEveryoneFullAccess(string folder)
        {
            UnixFileSystemInfo info = UnixFileSystemInfo.GetFileSystemEntry(folder);
            info.FileAccessPermissions |= FileAccessPermissions.AllPermissions;
        }

        /// <summary>
        /// True when running as administrator (root).
        /// </summary>
        public bool IsRunAsAdmin()
        {
            return Syscall.geteuid() == 0;
        }

        /// <summary>
        /// Gives everyone read and write on the file.
        /// </summary>
        public void SetFilePermissionToEveryoneFullDirect(string file)
        {
            UnixFileSystemInfo info = UnixFileSystemInfo.GetFileSystemEntry(file);
            info.FileAccessPermissions |= FileAccessPermissions.DefaultPermissions;
        }
    }
}

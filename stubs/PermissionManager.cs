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
        /// Gives the current user read, write and entry on the folder: the owner's bits, which the owner alone may set.
        /// </summary>
        public void SetPermissionToCurrentUserFullAccess(string folder)
        {
            UnixFileSystemInfo info = UnixFileSystemInfo.GetFileSystemEntry(folder);
            info.FileAccessPermissions |= FileAccessPermissions.UserReadWriteExecute;
        }

        /// <summary>
        /// True when running as administrator (root).
        /// </summary>
        public bool IsRunAsAdmin()
        {
            return Syscall.geteuid() == 0;
        }

        /// <summary>
        /// Gives the current user read and write on the file: the owner's bits, which the owner alone may set.
        /// </summary>
        public void SetFilePermissionToCurrentUserFullDirect(string file)
        {
            UnixFileSystemInfo info = UnixFileSystemInfo.GetFileSystemEntry(file);
            info.FileAccessPermissions |= FileAccessPermissions.UserRead | FileAccessPermissions.UserWrite;
        }
    }
}

using System.IO;

using PermissionManager;

namespace Landeno.Catalogues.Update
{
    /// <summary>
    /// Class for file and folder permission.
    /// </summary>
    public static class PermissionTools
    {
        /// <summary>
        /// Set folder permission to current user full access, if current user has no write access.
        /// </summary>
        public static void SetFolderPermissionIfRequired(string targetFolderPath)
        {
            // Every exception is swallowed, so callers get no sign that the permission change
            // failed.
            try
            {
                // A missing folder is left alone; nothing is created.
                if (!Directory.Exists(targetFolderPath))
                    return;

                PermissionManager.Functions permissionFunctions = new PermissionManager.Functions();
                if (!permissionFunctions.FolderWriteAccess(targetFolderPath))
                {
                    permissionFunctions.SetPermissionToCurrentUserFullAccess(targetFolderPath);
                }
            }
            catch
            {
                return;
            }

        }
        /// <summary>
        /// Set filename permission to current user full access, if running as administrator.
        /// </summary>
        public static void SetFilePermissionIfRequired(string targetFileName)
        {
            try
            {
                if (!File.Exists(targetFileName))
                    return;

                PermissionManager.Functions permissionFunctions = new PermissionManager.Functions();
                // File permissions change only when running as administrator. Unlike the folder
                // method, current write access is not checked.
                if (permissionFunctions.IsRunAsAdmin())
                {
                    permissionFunctions.SetFilePermissionToCurrentUserFullDirect(targetFileName);
                }
            }
            catch
            {
                return;
            }
        }
    }
}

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
        /// Set folder permission to everyone full access, if current user has no write access.
        /// </summary>
        public static void SetFolderPermissionIfRequired(string targetFolderPath)
        {
            try
            {
                if (!Directory.Exists(targetFolderPath))
                    return;

                PermissionManager.Functions permissionFunctions = new PermissionManager.Functions();
                if (!permissionFunctions.FolderWriteAccess(targetFolderPath))
                {
                    permissionFunctions.SetPermissionToEveryoneFullAccess(targetFolderPath);
                }
            }
            catch
            {
                return;
            }

        }
        /// <summary>
        /// Set filename permission to everyone full access, if running as administrator.
        /// </summary>
        public static void SetFilePermissionIfRequired(string targetFileName)
        {
            try
            {
                if (!File.Exists(targetFileName))
                    return;

                PermissionManager.Functions permissionFunctions = new PermissionManager.Functions();
                if (permissionFunctions.IsRunAsAdmin())
                {
                    permissionFunctions.SetFilePermissionToEveryoneFullDirect(targetFileName);
                }
            }
            catch
            {
                return;
            }
        }
    }
}

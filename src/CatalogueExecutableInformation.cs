/*
 * Describes one catalogue executable: its folder, file name, start parameter, product version and
 * process id. The constructor and the Executable setter both take a full file name, split it into
 * folder and file name, and read the product version from the file. They also look up running
 * processes named after the file without its extension. A process id is kept only when exactly one
 * such process runs.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Landeno.Catalogues.Update
{
    /// <summary>
    /// Class for catalogue executable with every needed information.
    /// </summary>
    public class CatalogueExecutableInformation
    {
        private string m_CataloguePath = "";
        private string m_CatalogueExecutableFileName = "";
        private string m_CatalogueStartParameter = "";
        private string m_CatalogueVersion = "0.0.0.0";
        /// <summary>
        /// Null when no lookup was made, as after the parameterless constructor, or when the lookup
        /// did not find exactly one process.
        /// </summary>
        private int? m_CatalogueProcessId = null;
        /// <summary>
        /// CatalogueExecutableInformation constructor.
        /// </summary>
        public CatalogueExecutableInformation()
        { }
        /// <summary>
        /// CatalogueExecutableInformation constructor.
        /// </summary>
        /// <param name="catalogueExecutableFileName">Full executable file name incl. path</param>
        /// <param name="catalogueStartParameter">Parameter to start the catalogue</param>
        public CatalogueExecutableInformation(string catalogueExecutableFileName, string catalogueStartParameter)
        {
            m_CataloguePath = Path.GetDirectoryName(catalogueExecutableFileName);
            m_CatalogueExecutableFileName = Path.GetFileName(catalogueExecutableFileName);
            m_CatalogueStartParameter = catalogueStartParameter;
            // Reads the version from the file on disk, so the file must exist when the constructor
            // runs.
            m_CatalogueVersion = FileVersionInfo.GetVersionInfo(catalogueExecutableFileName).ProductVersion;
            // Example: "C:\Cat\Cat.exe" searches for processes named "Cat". With two instances
            // running, the array has length 2, so the id stays null.
            Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(catalogueExecutableFileName));
            if (processes.Length == 1)
                m_CatalogueProcessId = processes[0].Id;
        }
        /// <summary>
        /// Catalogue Executable information incl. path.
        /// </summary>
        public string Executable
        {
            // Rebuilds the full name from the two stored parts. After the parameterless
            // constructor both parts are empty, so this gives "".
            get { return Path.Combine(m_CataloguePath, m_CatalogueExecutableFileName); }
            set 
            {
                // A null or empty value leaves every field unchanged.
                if (string.IsNullOrEmpty(value))
                    return;

                m_CataloguePath = Path.GetDirectoryName(value);
                m_CatalogueExecutableFileName = Path.GetFileName(value);
                m_CatalogueVersion = FileVersionInfo.GetVersionInfo(value).ProductVersion;
                // Cleared first so an id from the previous executable does not survive when the
                // new one has no unique running process.
                m_CatalogueProcessId = null;
                Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(value));
                if (processes.Length == 1)
                    m_CatalogueProcessId = processes[0].Id;
            }
        }
        /// <summary>
        /// Catalogue path.
        /// </summary>
        public string ExecutablePath
        {
            get { return m_CataloguePath; }
        }

        /// <summary>
        /// Catalogue executable file name.
        /// </summary>
        public string ExecutableFileName
        {
            get { return m_CatalogueExecutableFileName; }
        }

        /// <summary>
        /// Catalogue start parameter.
        /// </summary>
        public string StartParameter
        {
            get { return m_CatalogueStartParameter; }
            set { m_CatalogueStartParameter = value; }
        }
        /// <summary>
        /// Catalogue process ID in MS-Windows.
        /// </summary>
        public int? ProcessId
        {
            get 
            {
                return m_CatalogueProcessId;
            }
            set { m_CatalogueProcessId = value; }
        }
        /// <summary>
        /// Catalogue executable version.
        /// </summary>
        public string Version
        {
            get { return m_CatalogueVersion; }
            set { m_CatalogueVersion = value; }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Landeno.Catalogues.Update
{
    /// <summary>
    /// Class for a catalogue database update file information
    /// </summary>
    [Serializable()]
    public class CatalogueDatabaseUpdateFileInformation
    {
        /// <summary>
        /// Holds the enum's default value until it is set.
        /// </summary>
        private CatalogueDatabaseUpdateFileType m_UpdateFileType;
        /// <summary>
        /// Strings start empty rather than null, but the setters accept null.
        /// </summary>
        private string m_DownloadUrl = "";
        private string m_OriginFileName = "";
        /// <summary>
        /// Placeholder version until a real one is assigned.
        /// </summary>
        private string m_OriginFileVersion = "0.0.0.0";
        /// <summary>
        /// Zero until set; no check ties it to a real file length.
        /// </summary>
        private long m_OriginFileSize = 0;
        private string m_OriginFileChecksum = "";
        /// <summary>
        /// CatalogueDatabaseUpdateFileInformation constructor.
        /// </summary>
        public CatalogueDatabaseUpdateFileInformation()
        {
        }
        /// <summary>
        /// CatalogueDatabaseUpdateFileType.
        /// </summary>
        public CatalogueDatabaseUpdateFileType UpdateFileType
        {
            get { return m_UpdateFileType; }
            set { m_UpdateFileType = value; }
        }
        /// <summary>
        /// Url to download update file from.
        /// </summary>
        public string DownloadUrl
        {
            get { return m_DownloadUrl; }
            set { m_DownloadUrl = value; }
        }
        /// <summary>
        /// Original full local file name.
        /// </summary>
        public string OriginFileName
        {
            get { return m_OriginFileName; }
            set { m_OriginFileName = value; }
        }
        /// <summary>
        /// File version.
        /// </summary>
        public string OriginFileVersion
        {
            get { return m_OriginFileVersion; }
            set { m_OriginFileVersion = value; }
        }
        /// <summary>
        /// File Size.
        /// </summary>
        public long OriginFileSize
        {
            get { return m_OriginFileSize; }
            set { m_OriginFileSize = value; }
        }
        /// <summary>
        /// Checksum of the original file.
        /// </summary>
        public string OriginFileChecksum
        {
            get { return m_OriginFileChecksum; }
            set { m_OriginFileChecksum = value; }
        }
    }
    
    /// <summary>
    /// Class for building a catalogue database update information
    /// </summary>
    [Serializable()]
    public class CatalogueDatabaseUpdateInformation
    {
        /// <summary>
        /// The setter replaces the whole list and may set it to null.
        /// </summary>
        private List<CatalogueDatabaseUpdateFileInformation> m_UpdateFiles = new List<CatalogueDatabaseUpdateFileInformation>();
        private string m_UpdateDescription = string.Empty;
        /// <summary>
        /// OptionalField lets streams written before this field existed still deserialize; the flag
        /// is then false.
        /// </summary>
        [OptionalField]
        private bool m_DialuxCloseRequired = false;
        /// <summary>
        /// CatalogueDatabaseUpdateInformation constructor.
        /// </summary>
        public CatalogueDatabaseUpdateInformation()
        {
        }
        /// <summary>
        /// List with file informations
        /// </summary>
        public List<CatalogueDatabaseUpdateFileInformation> UpdateFiles
        {
            get { return m_UpdateFiles; }
            set { m_UpdateFiles = value; }
        }

        /// <summary>
        /// Multi line update description
        /// </summary>
        public string UpdateDescription
        {
            get { return m_UpdateDescription; }
            set { m_UpdateDescription = value; }
        }
        /// <summary>
        /// Indicates whether Dialux has to be closed for the update.
        /// </summary>
        public bool DialuxCloseRequired
        {
            get { return m_DialuxCloseRequired; }
            set { m_DialuxCloseRequired = value; }
        }
    }
}

using System;

namespace Landeno.Catalogues.Update
{
	#region public

	#region structure
	/// <summary>
	/// Class for building a catalogue update release information.
	/// </summary>
	[Serializable()]
	public class CatalogueUpdateReleaseInformation
	{
		/// <summary>
		/// CatalogueUpdateReleaseInformation constructor. Creates empty structure.
		/// </summary>
		public CatalogueUpdateReleaseInformation()
		{
		}
		#region public variables
		#region properties
		/// <summary>
		/// Url to download update file from.
		/// </summary>
		public string Url
		{
			set { m_Url = value; }
			get { return m_Url; }
		}
		/// <summary>
		/// Update file version.
		/// </summary>
		public string Version
		{
			set { m_Version = value; }
			get { return m_Version; }
		}
		/// <summary>
		/// Update priority (1= emergency/n/a ... 5 = standard / recommanded ... 10 = major)
		/// </summary>
		public int Priority
		{
			set { m_Priority = value; }
			get { return m_Priority; }
		}
		/// <summary>
		/// If this is true, this update file will be used in any case no matter how old current 
		/// installtion is. 
		/// </summary>
		public bool IgnoreReleaseCutOffDate
		{
			set { m_IgnoreReleaseCutOffDate = value; }
			get { return m_IgnoreReleaseCutOffDate; }
		}
		/// <summary>
		/// The release cut off date defines until when the release is available.
		/// </summary>
		public DateTime ReleaseCutOffDate
		{
			set { m_ReleaseCutOffDate = value; }
			get { return m_ReleaseCutOffDate; }
		}
		/// <summary>
		/// Release description text.
		/// </summary>
		public string DescriptionText
		{
			set { m_DescriptionText = value; }
			get { return m_DescriptionText; }
		}
		/// <summary>
		/// Original local executable file name.
		/// </summary>
		public string FileName
		{
			set { m_FileName = value; }
			get { return m_FileName; }
		}
		/// <summary>
		/// File length (for local and download files).
		/// </summary>
		public long FileSize
		{
			set { m_FileSize = value; }
			get { return m_FileSize; }
		}
		/// <summary>
		/// Checksum of the original file.
		/// </summary>
		public string FileChecksum
		{
			set { m_FileChecksum = value; }
			get { return m_FileChecksum; }
		}
		#endregion
		#endregion

		#region private variables
		/// <summary>
		/// Url, file name, checksum and description start as null, unlike Version.
		/// </summary>
		private string m_Url;
		private string m_Version = "0.0.0.0";
		/// <summary>
		/// Default 5 is the standard priority on the scale described above.
		/// </summary>
		private int m_Priority = 5;
		/// <summary>
		/// Defaults to true, so ReleaseCutOffDate has no effect unless this flag is cleared.
		/// </summary>
		private bool m_IgnoreReleaseCutOffDate = true;
		/// <summary>
		/// Local clock time at construction. On deserialization the stored value replaces it,
		/// because field initializers do not run then.
		/// </summary>
		private DateTime m_ReleaseCutOffDate = DateTime.Now;
		private string m_FileName;
		private long m_FileSize;
		private string m_FileChecksum;
		private string m_DescriptionText;
		#endregion
	}
	#endregion
	#endregion
}

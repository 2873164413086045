using System;
using System.Net;

using Landeno;

namespace Landeno.Catalogues.Update
{
	/// <summary>
	/// Class information for request event sources.
	/// </summary>
	public class RequestEventArgs : EventArgs
	{
		/// <summary>
		/// Message and optional are stored as passed, and null is accepted for both.
		/// </summary>
		public RequestEventArgs(string message, object optional)
		{
			m_Message = message;
			m_Optional = optional;
		}
		#region public variables
		#region properties
		/// <summary>
		/// Source message.
		/// </summary>
		public string Message
		{
			set { m_Message = value; }
			get { return m_Message; }
		}
		/// <summary>
		/// Container for optional variables.
		/// </summary>
		public object Optional
		{
			set { m_Optional = value; }
			get { return m_Optional; }
		}
		#endregion
		#endregion

		#region private variables
		/// <summary>
		/// This default applies only until the constructor runs, and the constructor always
		/// overwrites it, even with null.
		/// </summary>
		private string m_Message = "";
		private object m_Optional;
		#endregion
	}
	
	/// <summary>
	/// Class information for ErrorOccured event sources.
	/// </summary>
	public class ErrorEventArgs : EventArgs
	{
		/// <summary>
		/// ErrorEventArgs constructor.
		/// </summary>
		public ErrorEventArgs()
		{
		}
		/// <summary>
		/// ErrorEventArgs constructor.
		/// </summary>
		/// <param name="type">Error type.</param>
		/// <param name="message">Error message.</param>
		/// <param name="optional">Optional container.</param>
		public ErrorEventArgs(ErrorType type, string message, object optional)
		{
			// The parameterless constructor leaves Type at the enum's zero value and Message
			// empty.
			m_Type = type;
			m_Message = message;
			m_Optional = optional;
		}
		#region public variables
		#region properties
		/// <summary>
		/// Reason for abort the update process.
		/// </summary>
		public ErrorType Type
		{
			set { m_Type = value; }
			get { return m_Type; }
		}
		/// <summary>
		/// An  abort message.
		/// </summary>
		public string Message
		{
			set { m_Message = value; }
			get { return m_Message; }
		}
		/// <summary>
		/// Container for optional variables.
		/// </summary>
		public object Optional
		{
			set { m_Optional = value; }
			get { return m_Optional; }
		}
		#endregion
		#endregion

		#region private variables
		/// <summary>
		/// Zero value of ErrorType when built through the parameterless constructor.
		/// </summary>
		private ErrorType m_Type;
		private string m_Message = "";
		private object m_Optional;
		#endregion
	}
	
	/// <summary>
	/// Class information for DownloadProgressChanged event sources.
	/// </summary>
	public class DownloadProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Download progress event constructor.
		/// </summary>
		/// <param name="downloadProgressEventArgs">Information from WebClient.DownloadProgressChanged.</param>
		/// <param name="optional">Optional information object.</param>
		public DownloadProgressEventArgs(System.Net.DownloadProgressChangedEventArgs downloadProgressEventArgs, object optional)
		{
			// Exposes WebClient progress through ProgressPercentage, BytesReceived and
			// TotalBytesToReceive. The total is -1 when the server sends no length.
			m_DownloadProgressEventArgs = downloadProgressEventArgs;
			m_Optional = optional;
		}
		#region public variables
		#region properties
		/// <summary>
		/// DownloadProgressChanged event arguments from WebClient.DownloadProgressChanged event.
		/// </summary>
		public System.Net.DownloadProgressChangedEventArgs DownloadProgressArgs
		{
			set { m_DownloadProgressEventArgs = value; }
			get { return m_DownloadProgressEventArgs; }
		}
		/// <summary>
		/// Container for optional variables.
		/// </summary>
		public object Optional
		{
			set { m_Optional = value; }
			get { return m_Optional; }
		}
		#endregion
		#endregion

		#region private variables
		private System.Net.DownloadProgressChangedEventArgs m_DownloadProgressEventArgs;
		private object m_Optional;
		#endregion
	}
	
	/// <summary>
	/// Class information for SetupProgressStatusChanged event sources.
	/// </summary>
	public class SetupEventArgs : EventArgs
	{
		/// <summary>
		/// SetupEventArgs constructor.
		/// </summary>
		/// <param name="progressStatus">Current SetupProgressStatus.</param>
		public SetupEventArgs(SetupProgressStatus progressStatus, string message, object optional)
		{
			// Message and optional are stored unchecked, so receivers must allow null.
			m_ProgressStatus = progressStatus;
			m_Message = message;
			m_Optional = optional;
		}
		#region public variables
		#region properties
		/// <summary>
		/// Current progress status of set-up.
		/// </summary>
		public SetupProgressStatus ProgressStatus
		{
			set { m_ProgressStatus = value; }
			get { return m_ProgressStatus; }
		}
		/// <summary>
		/// Further information, dependent on set-up progress status.
		/// </summary>
		public string Message
		{
			set { m_Message = value; }
			get { return m_Message; }
		}
		/// <summary>
		/// Container for optional variables.
		/// </summary>
		public object Optional
		{
			set { m_Optional = value; }
			get { return m_Optional; }
		}
		#endregion
		#endregion

		#region private variables
		private SetupProgressStatus m_ProgressStatus;
		private string m_Message = "";
		private object m_Optional;
		#endregion
	}

	/// <summary>
	/// Class information for DownloadCompleted event sources.
	/// </summary>
	public class DownloadCompletedEventArgs : EventArgs
	{
		/// <summary>
		/// DownloadCompletedEventArgs constructor.
		/// </summary>
		/// <param name="catalogueUpdateInformation">CatalogueUpdateReleaseInformation with current release information.</param>
		/// <param name="downloadCompletedEventArgs">WebClient.DownloadFileCompleted event arguments.</param>
		/// <param name="optional">Optional container.</param>
		public DownloadCompletedEventArgs(CatalogueUpdateReleaseInformation catalogueUpdateInformation, System.ComponentModel.AsyncCompletedEventArgs downloadCompletedEventArgs, object optional)
		{
			// Receivers should check Error and Cancelled on the completed arguments before using
			// the downloaded file.
			m_DownloadFileInfo = catalogueUpdateInformation;
			m_DownloadCompletedEventArgs = downloadCompletedEventArgs;
			m_Optional = optional;
		}
		
		#region public variables
		#region properties
		/// <summary>
		/// CatalogueUpdateReleaseInformation with current release information.
		/// </summary>
		public CatalogueUpdateReleaseInformation DownloadFileInfo
		{
			set { m_DownloadFileInfo = value; }
			get { return m_DownloadFileInfo; }
		}
		/// <summary>
		/// Catalogue download progress state.
		/// </summary>
		public System.ComponentModel.AsyncCompletedEventArgs DownloadCompletedArgs
		{
			set { m_DownloadCompletedEventArgs = value; }
			get { return m_DownloadCompletedEventArgs; }
		}
		/// <summary>
		/// Catalogue container for optional variables.
		/// </summary>
		public object Optional
		{
			set { m_Optional = value; }
			get { return m_Optional; }
		}
		#endregion
		#endregion

		#region private variables
		/// <summary>
		/// Null unless passed to the constructor or set later.
		/// </summary>
		private CatalogueUpdateReleaseInformation m_DownloadFileInfo;
		private System.ComponentModel.AsyncCompletedEventArgs m_DownloadCompletedEventArgs;
		private object m_Optional;
		#endregion
	}
	
	/// <summary>
	/// Class information for DownloadCatalogueUpdateInformationFileCompleted event sources.
	/// </summary>
	public class DownloadUpdateIndexFileCompletedEventArgs : EventArgs
	{
		#region public variables
		#region properties
		/// <summary>
		/// Catalogue download progress state.
		/// </summary>
		public System.Net.DownloadDataCompletedEventArgs DownloadCompletedArgs
		{
			set { m_DownloadCompletedEventArgs = value; }
			get { return m_DownloadCompletedEventArgs; }
		}
		/// <summary>
		/// Catalogue container for optional variables.
		/// </summary>
		public object Optional
		{
			set { m_Optional = value; }
			get { return m_Optional; }
		}
		#endregion
		#endregion

		#region private variables
		/// <summary>
		/// Reading Result on these arguments throws when the download failed or was cancelled, so
		/// Error and Cancelled must be checked first.
		/// </summary>
		private System.Net.DownloadDataCompletedEventArgs m_DownloadCompletedEventArgs;
		private object m_Optional;
		#endregion

		/// <summary>
		/// DownloadUpdateIndexFileCompletedEventArgs constructor.
		/// </summary>
		/// <param name="downloadCompletedEventArgs">WebClient.DownloadFileCompleted event arguments.</param>
		/// <param name="optional">Optional container.</param>
		public DownloadUpdateIndexFileCompletedEventArgs(System.Net.DownloadDataCompletedEventArgs downloadCompletedEventArgs, object optional)
		{
			// Both values are kept as given, with no null check.
			m_DownloadCompletedEventArgs = downloadCompletedEventArgs;
			m_Optional = optional;
		}
	}
	
	#region database update
	/// <summary>
	/// Class information for ReportRelevantUpdate event sources.
	/// </summary>
	public class ReportRelevantUpdateEventArgs : EventArgs
	{
		/// <summary>
		/// These initial objects are replaced by the constructor arguments, so the properties
		/// return null when null is passed.
		/// </summary>
		private CatalogueDatabaseUpdateInformation m_RelevantUpdate = new CatalogueDatabaseUpdateInformation();
		private CatalogueDatabaseUpdateIndex m_OrigionCatalogueDataUpdateIndex = new CatalogueDatabaseUpdateIndex();
		
		/// <summary>
		/// This class has no parameterless constructor, so every instance carries the values given
		/// here.
		/// </summary>
		public ReportRelevantUpdateEventArgs(CatalogueDatabaseUpdateInformation relevantUpdate, CatalogueDatabaseUpdateIndex catalogueDatabaseUpdateIndex)
		{
			m_RelevantUpdate = relevantUpdate;
			m_OrigionCatalogueDataUpdateIndex = catalogueDatabaseUpdateIndex;
		}

		#region properties
		
		public CatalogueDatabaseUpdateInformation RelevantUpdate 
		{
			get { return m_RelevantUpdate; }
			set { m_RelevantUpdate = value; }
		}

		/// <summary>
		/// Gives the index the relevant update was taken from, so receivers can look at its other
		/// entries.
		/// </summary>
		public CatalogueDatabaseUpdateIndex OrigionCatalogueDataUpdateIndex 
		{
			get { return m_OrigionCatalogueDataUpdateIndex; }
			set { m_OrigionCatalogueDataUpdateIndex = value; }
		}
 
		#endregion
	}
	
	/// <summary>
	/// Class information for DownloadUpdateFileCompleted event sources.
	/// </summary>
	public class DownloadUpdateFileCompletedEventArgs : EventArgs
	{
		#region public variables
		#region properties
		/// <summary>
		/// Catalogue async download completed progress state.
		/// </summary>
		public System.ComponentModel.AsyncCompletedEventArgs DownloadCompletedEventArgs
		{
			// Error and Cancelled tell whether the file named in UpdateFileInformation really
			// arrived.
			set { m_DownloadCompletedEventArgs = value; }
			get { return m_DownloadCompletedEventArgs; }
		}
		/// <summary>
		/// CatalogueDatabaseUpdateInformation with currently downloaded update file information.
		/// </summary>
		public CatalogueDatabaseUpdateFileInformation UpdateFileInformation
		{
			set { m_UpdateFileInformation = value; }
			get { return m_UpdateFileInformation; }
		}
		/// <summary>
		/// Container for optional variables.
		/// </summary>
		public object Optional
		{
			set { m_Optional = value; }
			get { return m_Optional; }
		}
		#endregion
		#endregion

		#region private variables
		private System.ComponentModel.AsyncCompletedEventArgs m_DownloadCompletedEventArgs;
		private CatalogueDatabaseUpdateFileInformation m_UpdateFileInformation;
		private object m_Optional;
		#endregion

		/// <summary>
		/// DownloadUpdateFileCompletedEventArgs constructor.
		/// </summary>
		/// <param name="downloadCompletedEventArgs">WebClient.DownloadFileCompleted event arguments.</param>
		/// <param name="updateFileInformation">CatalogueDatabase update file information.</param>
		/// <param name="optional">Optional container.</param>
		public DownloadUpdateFileCompletedEventArgs(System.ComponentModel.AsyncCompletedEventArgs downloadCompletedEventArgs, CatalogueDatabaseUpdateFileInformation updateFileInformation, object optional)
		{
			// All three values are stored unchecked, and any of them may be null.
			m_DownloadCompletedEventArgs = downloadCompletedEventArgs;
			m_UpdateFileInformation = updateFileInformation;
			m_Optional = optional;
		}
	}
	#endregion
	
	#region update wizard
	/// <summary>
	/// Class information for FinishDialog event sources.
	/// </summary>
	public class FinishEventArgs : EventArgs
	{
		/// <summary>
		/// FinishEventArgs constructor.
		/// </summary>
		public FinishEventArgs()
		{
		}
		/// <summary>
		/// FinishEventArgs constructor.
		/// </summary>
		/// <param name="status">Catalogue update FinishStatus.</param>
		/// <param name="optional">Optional container.</param>
		public FinishEventArgs(FinishStatus status, string message, object optional)
		{
			// The parameterless constructor leaves Status at the enum's zero value and Message
			// empty.
			m_Status = status;
			m_Message = message;
			m_Optional = optional;
		}
		#region public variables
		#region properties
		/// <summary>
		/// Catalogue update dialog FinishStatus.
		/// </summary>
		public FinishStatus Status
		{
			set { m_Status = value; }
			get { return m_Status; }
		}
		/// <summary>
		/// Catalogue finish message.
		/// </summary>
		public string Message
		{
			set { m_Message = value; }
			get { return m_Message; }
		}
		/// <summary>
		/// Container for optional variables.
		/// </summary>
		public object Optional
		{
			set { m_Optional = value; }
			get { return m_Optional; }
		}
		#endregion
		#endregion

		#region private variables
		/// <summary>
		/// Zero value of FinishStatus when built without arguments.
		/// </summary>
		private FinishStatus m_Status;
		private string m_Message = "";
		private object m_Optional;
		#endregion
	}
	
	/// <summary>
	/// Class information for AbortDialog event sources.
	/// </summary>
	public class AbortEventArgs : EventArgs
	{
		/// <summary>
		/// AbortEventArgs constructor.
		/// </summary>
		public AbortEventArgs()
		{
		}
		/// <summary>
		/// AbortEventArgs constructor.
		/// </summary>
		/// <param name="reason">Catalogue update AbortReason.</param>
		/// <param name="message">Catalogue abort message.</param>
		/// <param name="optional">Optional container.</param>
		public AbortEventArgs(AbortReason reason, string message, object optional)
		{
			// The parameterless constructor leaves Reason at the enum's zero value and Message
			// empty.
			m_Reason = reason;
			m_Message = message;
			m_Optional = optional;
		}
		#region public variables
		#region properties
		/// <summary>
		/// Reason for abort the update process.
		/// </summary>
		public AbortReason Reason
		{
			set { m_Reason = value; }
			get { return m_Reason; }
		}
		/// <summary>
		/// An abort message.
		/// </summary>
		public string Message
		{
			set { m_Message = value; }
			get { return m_Message; }
		}
		/// <summary>
		/// Container for optional variables.
		/// </summary>
		public object Optional
		{
			set { m_Optional = value; }
			get { return m_Optional; }
		}
		#endregion
		#endregion

		#region private variables
		/// <summary>
		/// Zero value of AbortReason when built without arguments.
		/// </summary>
		private AbortReason m_Reason;
		private string m_Message = "";
		private object m_Optional;
		#endregion
	}

	/// <summary>
	/// Class information for CatalogueStatus event sources.
	/// </summary>
	public class CatalogueEventArgs : EventArgs
	{
		/// <summary>
		/// CatalogueEventArgs constructor.
		/// </summary>
		/// <param name="catalogueStatus">Catalogue update CatalogueStatus.</param>
		/// <param name="message">Catalogue message.</param>
		/// <param name="optional">Optional container.</param>
		public CatalogueEventArgs(CatalogueStatus catalogueStatus, string message, object optional)
		{
			// Only this constructor exists, so the status is always given explicitly.
			m_Status = catalogueStatus;
			m_Message = message;
			m_Optional = optional;
		}
		#region public variables
		#region properties
		/// <summary>
		/// Catalogue update dialog CatalogueStatus.
		/// </summary>
		public CatalogueStatus Status
		{
			set { m_Status = value; }
			get { return m_Status; }
		}
		/// <summary>
		/// Catalogue message.
		/// </summary>
		public string Message
		{
			set { m_Message = value; }
			get { return m_Message; }
		}
		/// <summary>
		/// Container for optional variables.
		/// </summary>
		public object Optional
		{
			set { m_Optional = value; }
			get { return m_Optional; }
		}
		#endregion
		#endregion

		#region private variables
		/// <summary>
		/// Always set by the constructor; the setter may change it later.
		/// </summary>
		private CatalogueStatus m_Status;
		private string m_Message = "";
		private object m_Optional;
		#endregion
	}

	#endregion
}

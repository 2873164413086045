using System;

namespace Landeno.Catalogues.Update
{
	/// <summary>
	/// Enum describes different set-up progress status.
	/// </summary>
	public enum SetupProgressStatus
	{
		/// <summary>
		/// No first start occured.
		/// </summary>
		NoFirstStart,
		/// <summary>
		/// Created update information file on TEMP directory.
		/// </summary>
		CreateUpdateInformationFile,
		/// <summary>
		/// Copy catalogue to user defined path
		/// </summary>
		CopyCatalogueContentToUserPath,
		/// <summary>
		/// Copy process has been finished.
		/// </summary>
		CopyCatalogueContentToUserPathFinished,
		/// <summary>
		/// Setup process has been finished.
		/// </summary>
		Finished
	}

	/// <summary>
	/// Enum describes different error types.
	/// </summary>
	public enum ErrorType
	{
		/// <summary>
		/// Catalogue installation folder could not be created.
		/// </summary>
		CatalogueInstallationFolderNotFound,
		/// <summary>
		/// Catalogue executable file cannot be found.
		/// </summary>
		CatalogueExecutableFileDoesNotExist,
		/// <summary>
		/// Catalogue executable process could not be closed.
		/// </summary>
		CatalogueExecutableCouldNotBeCloseProcessing,
		/// <summary>
		/// Catalogue executable could not be downloaded. network error occured.
		/// </summary>
		CatalogueExecutableNotDownloadedNetworkError,
		/// <summary>
		/// Catalogue executable could not be downloaded. unknown error occured
		/// </summary>
		CatalogueExecutableNotDownloadedUnknownError,
		/// <summary>
		/// Catalogue executable could not be started.
		/// </summary>
		CatalogueExecutableCouldNotBeStarted,
		/// <summary>
		/// Catalogue executable could not be started (setup).
		/// </summary>
		CatalogueExecutableSetupCouldNotBeCalled,
		/// <summary>
		/// Catalogue install configuration file could not be created.
		/// </summary>
		CatalogueInstallationConfigurationFileNotCreated,
		/// <summary>
		/// Catalogue database could not be found.
		/// </summary>
		CatalogueDatabaseNotFound,
		/// <summary>
		/// Inno setup could not be called, installation of pre-requests (e.g. .NET Framework redistributable) failed.
		/// </summary>
		InnoSetupPreRequestsNotFound,
		/// <summary>
		/// Inno setup could not be called.
		/// </summary>
		InnoSetupNotFound,
		/// <summary>
		/// Restore database file failed.
		/// </summary>
		RestoreDatabaseFileFailed,
		ArchiveExtractExeNotFound,
		/// <summary>
		/// Update file is not found.
		/// </summary>
		UpdateFileNotFound,
		/// <summary>
		/// Current catalogue execuable file is not found.
		/// </summary>
		CurrentCatalogueExecutableNotFound,
		/// <summary>
		/// Could not found a relevant database update.
		/// </summary>
		NoRelevantDatabaseUpdateFound,
		/// <summary>
		/// Internal error occured. No Database update file has been found.
		/// </summary>
		NoDatabaseUpdateFileFound,
		/// <summary>
		/// Internal error occured. No database update index file has been found.
		/// </summary>
		NoDatabaseUpdateIndexFileFound,
		/// <summary>
		/// Downloaded catalogue installation file didn't match expected SHA256 checksum.
		/// </summary>
		CatalogueExecutableDownloadedChecksumDidntMatch,
		/// <summary>
		/// Downloaded catalogue executable update revision file didn't match expected SHA256 checksum.
		/// </summary>
		CatalogueDownloadedDatabaseUpdateFileChecksumDidntMatch,
		/// <summary>
		/// Catalogue database could not be backuped. May be database is already exist or lack of disk space.
		/// </summary>
		CatalogueDatabaseCouldNotBeBackuped,
		/// <summary>
		/// Catalogue database update file could not be downloaded. Network might be broken.
		/// </summary>
		CatalogueDatabaseUpdateNotDownloadedNetworkError,
		/// <summary>
		/// Catalogue database update file could not be downloaded. Unknown error.
		/// </summary>
		CatalogueDatabaseUpdateNotDownloadedUnknownError,
		/// <summary>
		/// No local update file of this catalogue has been found.
		/// </summary>
		NoLocalUpdateFileFoundThisCatalogue,
		/// <summary>
		/// Remote update file doesn't match length information.
		/// </summary>
		RemoteFileSizeDoesntMatchExpectedFileLength,
		/// <summary>
		/// Local update file doesn't match length information.
		/// </summary>
		DownloadedFileSizeDoesntMatchExpectedFileLength,
		/// <summary>
		/// Local update file checksum doesn't match in constrast to remote update file.
		/// </summary>
		FileChecksumDoesntMatch,
		/// <summary>
		/// Database update failed unexpectedly because of unknown reason.
		/// </summary>
		UpdateFailedUnknownError,
		/// <summary>
		/// Catalogue executable update failed unexpectedly because of unknown reason.
		/// </summary>
		ExecutableUpdateFailedUnknownError,
		/// <summary>
		/// Backup database could not be restored.
		/// </summary>
		CatalogueBackupDatabaseCouldNotBeRestored,
		/// <summary>
		/// Error occured while moving missed Dialux system databases.
		/// </summary>
		MovingDialuxSystemDatabasesFailed
	}

	/// <summary>
	/// Enum describes different result status.
	/// </summary>
	public enum FinishStatus
	{
		/// <summary>
		/// No update found.
		/// </summary>
		UpdatesNotFound,
		/// <summary>
		/// Update found and selected to install by user.
		/// </summary>
		UpdateFoundAndInstall,
		/// <summary>
		/// Catalogue has been updated.
		/// </summary>
		CatalogueUpdateCompleted,
		/// <summary>
		/// Cancel event occured.
		/// </summary>
		Cancel
	}

	/// <summary>
	/// Enum describes different reasons for abort the update process.
	/// </summary>
	public enum AbortReason
	{
		/// <summary>
		/// Connection error.
		/// </summary>
		ConnectionError,
		/// <summary>
		/// Time-out has been occurred.
		/// </summary>
		TimeOutOccurred,
		/// <summary>
		/// A network connection could not be established.
		/// </summary>
		NoNetworkConnectionAvailable,
		/// <summary>
		/// WebClient access denied.
		/// </summary>
		AccessDenied,
		/// <summary>
		/// Authentication error.
		/// </summary>
		AuthenticationFailed,
		/// <summary>
		/// Remote web server file not found.
		/// </summary>
		RemoteFileNotFound,
		/// <summary>
		/// Actual database file not found.
		/// </summary>
		LocalDatabaseFileNotFound,
		/// <summary>
		/// Update failed unexpectedly.
		/// </summary>
		UpdateFailedUnexpectlyFileNotFound,
		/// <summary>
		/// Installation has been aborted.
		/// </summary>
		InstallationAborted,
		/// <summary>
		/// Catalogue update index file is corrupted.
		/// </summary>
		CatalogueUpdateIndexFileCorrupted,
		/// <summary>
		/// No database updates found.
		/// </summary>
		NoDatabaseUpdatesFound,
		/// <summary>
		/// No development version allowed.
		/// </summary>
		NoDevelopmentVersionAllowed,
		/// <summary>
		/// User has been aborted set-up process with catalogue set-up file.
		/// </summary>
		SetupFileAbbortWizard,
		/// <summary>
		/// PC Clock is out of sync, cannot retrieve depending entries from time stamped index files 
		/// </summary>
		CannotParseServerTimeStampEntries,
		/// <summary>
		/// None of the timestamped retrieved from update system server contains a catalogue version light enough to be applicable
		/// </summary>
		NoTimestampedIndexApplicable,
		/// <summary>
		/// could not connect server for getting server time, but this is actually not required , equivalent to not useing catalogue update
		/// </summary>
		GetServerTimeStamp,
		///<summary>
		///when update files cannot be downloaded, and there is no other options, this error will be triggered
		///</summary>
		DownloadUpdateFileFailed
	}
}

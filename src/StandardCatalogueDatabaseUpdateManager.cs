using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

using Landeno.Net;
using Landeno.IO;
using Landeno.Security.Cryptography;
using Landeno.Dialux;

namespace Landeno.Catalogues.Update
{
	public partial class StandardCatalogueDatabaseUpdateManager
	{
        #region Variables

		private string m_UpdateIndexInfoFileUrl = "";
		private CatalogueExecutableInformation m_CatalogueExecutable = new CatalogueExecutableInformation();
		private string m_CatalogueUpdatePath = "";
		private string m_CatalogueDatabaseFileName = "";
        private int m_WaitClosing = 2000;
	
        private bool m_DeleteDownloadedFiles = true;
        private bool m_DeleteBackupFiles = true;

		private bool m_DialuxCloseRequired = false;
		private long m_CatalogueDatabaseTimestamp = 0;

		private bool m_Cancel = false;
		private CatalogueDatabaseUpdateInformation m_RelevantUpdate = new CatalogueDatabaseUpdateInformation();
		private int m_RelevantUpdateFileIndex = 0;

		private List<string> m_BackupFileNames = new List<string>();
		private Dictionary<string, string> m_BackupOriginFileNames = new Dictionary<string, string>();

		private int m_RetryCounter = 0;
		private int m_MaxRetries = 5;

        #endregion
        #region Properties

		public string UpdateIndexInfoFileUrl
		{
			get { return m_UpdateIndexInfoFileUrl; }
			set { m_UpdateIndexInfoFileUrl = value; }
		}
		
        public CatalogueExecutableInformation CatalogueExecutable
		{
			get { return m_CatalogueExecutable; }
			set { m_CatalogueExecutable = value; }
		}

        public int WaitClosing
        {
            get { return m_WaitClosing; }
            // Negative values are clamped to 0, which skips the pause after killing the catalogue.
            set { m_WaitClosing = value > 0 ? value : 0; }
        }

		public string CatalogueUpdatePath 
		{
			get { return m_CatalogueUpdatePath; }
			set { m_CatalogueUpdatePath = value; }
		}
		
        public string CatalogueDatabaseFileName
		{
			get { return m_CatalogueDatabaseFileName; }
			set { m_CatalogueDatabaseFileName = value; }
		}

        public long CatalogueDatabaseTimestamp
        {
            get { return m_CatalogueDatabaseTimestamp; }
            set { m_CatalogueDatabaseTimestamp = value; }
        }

        public Boolean DeleteDownloadeds
        {
            get { return m_DeleteDownloadedFiles; }
            set { m_DeleteDownloadedFiles = value; }
        }

        public Boolean DeleteBackups
        {
            get { return m_DeleteBackupFiles; }
            set { m_DeleteBackupFiles = value; }
        }

        /// <summary>
        /// Get and set the maximum numbers of retries to download the data update file.
        /// </summary>
		public int MaxRetries
		{
			get { return m_MaxRetries; }
			set { m_MaxRetries = value; }
		}

        /// <summary>
        /// Get number of retries to download the data update file.
        /// </summary>
		public int NumberOfRetries
		{
			// Counts consecutive rejected downloads; it falls back to 0 after every good file.
			get { return m_RetryCounter;}
		}

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the StandardCatalogueDatabaseUpdateManager class using a custom catalogue executable information.
        /// </summary>
        /// <param name="updateInfoFileUrl">Fully qualified update index information file URL.</param>
        /// <param name="catalogueExecutableInformation">Catalogue executable information.</param>
        /// <param name="catalogueUpdatePath">Update folder.</param>
        /// <param name="catalogueDatabaseFileName">Database file name.</param>
        /// <param name="catalogueDatabaseTimestamp">Catalogue update timestamp.</param>
        public StandardCatalogueDatabaseUpdateManager(string updateInfoFileUrl, CatalogueExecutableInformation catalogueExecutableInformation, string catalogueUpdatePath, string catalogueDatabaseFileName, long catalogueDatabaseTimestamp)
		{
			m_UpdateIndexInfoFileUrl = updateInfoFileUrl;
			m_CatalogueExecutable = catalogueExecutableInformation;
			m_CatalogueUpdatePath = catalogueUpdatePath;
			m_CatalogueDatabaseFileName = catalogueDatabaseFileName;
            m_CatalogueDatabaseTimestamp = catalogueDatabaseTimestamp;
		}

        /// <summary>
        /// Initializes a new instance of the StandardCatalogueDatabaseUpdateManager class.
        /// </summary>
        /// <param name="updateIndexInfoFileUrl">Fully qualified update index information file URL.</param>
        /// <param name="catalogueProcessId">Catalogue process id.</param>
        /// <param name="catalogueFileName">Catalogue file name.</param>
        /// <param name="catalogueStartParameter">Catalogue start parameter.</param>
        /// <param name="catalogueUpdatePath">Update folder.</param>
        /// <param name="catalogueDatabaseFileName">Database file name.</param>
        /// <param name="catalogueDatabaseTimestamp">Catalogue update timestamp.</param>
        public StandardCatalogueDatabaseUpdateManager(string updateIndexInfoFileUrl, int catalogueProcessId, string catalogueFileName, string catalogueStartParameter, string catalogueUpdatePath, string catalogueDatabaseFileName, long catalogueDatabaseTimestamp)
		{
			m_UpdateIndexInfoFileUrl = updateIndexInfoFileUrl;
			m_CatalogueExecutable = new CatalogueExecutableInformation(catalogueFileName, catalogueStartParameter);
			// The id is stored so PerformUpdate kills this process only, rather than every process
			// of the same name.
			m_CatalogueExecutable.ProcessId = catalogueProcessId;
            m_CatalogueUpdatePath = catalogueUpdatePath;
			m_CatalogueDatabaseFileName = catalogueDatabaseFileName;
            m_CatalogueDatabaseTimestamp = catalogueDatabaseTimestamp;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Cancels the update.
        /// </summary>
        public void Cancel()
		{
			// The flag is only read at fixed checkpoints. A download already running finishes, and
			// the abort follows at the next check.
			m_Cancel = true;
		}
		
        /// <summary>
        /// Start the catalogue update procedure.
        /// </summary>
        public void StartUpdate()
		{
            //
            // Reset cancel flag
            //
			m_Cancel = false;
			// The counter is reset per run, so NumberOfRetries reports only the current run.
			m_RetryCounter = 0;

            //
            // Raise the Starting event.
            //
            InvokeStarting(new EventArgs());
            
			Uri updateIndexInfoUri = new Uri(m_UpdateIndexInfoFileUrl);

            //
            // Check update webserver
            //
            if(!Connection.IsAvailable(updateIndexInfoUri.GetLeftPart(UriPartial.Authority)))
            {
                ErrorEventArgs errorArgs = new ErrorEventArgs(ErrorType.ConnectingUrl, "Error while connecting update location.", m_UpdateIndexInfoFileUrl);
            	InvokeError(errorArgs);
            	InvokeAborted(new AbortEventArgs(AbortReason.Error, errorArgs.Message, errorArgs));
				return;
            }

            //
            // Check update file for update information
            //
            if(!Connection.IsAvailable(m_UpdateIndexInfoFileUrl))
            {
				InvokeFinished(new FinishEventArgs(FinishStatus.UpdateNotNecessary, "No update available.", null));
				return;
			}

            //
            // Check destination path for downloaded database file and update it regarding the execution permission.
            //
            PermissionTools.SetFolderPermissionIfRequired(Path.GetDirectoryName(m_CatalogueDatabaseFileName));

            //
            // DownloadStream the update files
            // 
            Downloader updateInfoFileDownloader = new Downloader();

            updateInfoFileDownloader.DownloadDataCompleted += new System.Net.DownloadDataCompletedEventHandler(UpdateIndexFileDownloader_DownloadDataCompleted);
            updateInfoFileDownloader.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(UpdateIndexFileDownloader_DownloadProgressChanged);
            updateInfoFileDownloader.DownloadStreamAsync(UpdateIndexInfoFileUrl);
		}

		private void UpdateIndexFileDownloader_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
		{
			InvokeDownloadIndexInfoFileProgressChanged(new DownloadProgressEventArgs(e, null));
		}

		private void UpdateIndexFileDownloader_DownloadDataCompleted(object sender, System.Net.DownloadDataCompletedEventArgs e)
		{
			if(e.Error != null)
			{
				ErrorEventArgs errorArgs = new ErrorEventArgs(ErrorType.Download, "Error while downloading the data update index information file.", m_UpdateIndexInfoFileUrl);
            	InvokeError(errorArgs);
            	InvokeAborted(new AbortEventArgs(AbortReason.Error, errorArgs.Message, errorArgs));
				return;
			}
			
			object resultObject = null;

			//
			// Deserializing result object
			//
			try
			{
				// Binary deserialization is tried first. Its exception is swallowed and SOAP is
				// tried next, and only a SOAP failure aborts the update. Both use
				// UpdateInformationBinder.
				resultObject = DataStreamUtilities.Deserialize(e.Result, new UpdateInformationBinder());
			}
			catch
			{
				try
				{
					resultObject = DataStreamUtilities.DeserializeSoap(e.Result, new UpdateInformationBinder());
				}
				catch(Exception updateIndexFileException)
				{
					ErrorEventArgs errorArgs = new ErrorEventArgs(ErrorType.Exception, updateIndexFileException.Message, updateIndexFileException);
            		InvokeError(errorArgs);
            		InvokeAborted(new AbortEventArgs(AbortReason.Exception, errorArgs.Message, errorArgs));
            		return;
				}
			}

			//
			// Chek if a UrlRedirectInformation was downloaded
			//
			switch(resultObject.GetType().Name)
			{
				case "UrlRedirectInformation":
					UrlRedirectInformation redirectInformation = (UrlRedirectInformation)resultObject;
					
					//
					// Check validity
					//
					if(!MD5Hash.Compare(redirectInformation.UrlCheckSum, MD5Hash.ComputeHash(redirectInformation.Url), true))
					{
						ErrorEventArgs errorArgs = new ErrorEventArgs(ErrorType.InvalidChecksum, "Catalogue data update redirection url is invalid.", m_UpdateIndexInfoFileUrl);
            			InvokeError(errorArgs);
            			InvokeAborted(new AbortEventArgs(AbortReason.Error, errorArgs.Message, errorArgs));
            			return;
					}
					
					// This field is overwritten here. From now on the stored index file name and
					// its later deletion both follow the redirected URL, not the configured one.
					m_UpdateIndexInfoFileUrl = redirectInformation.Url;
					InvokeReceivedRedirectInformation(new DownloadUpdateIndexFileCompletedEventArgs(e, null));
					
					//
					// Check destination path for downloaded database file and update it regarding the execution permission.
					//
					PermissionTools.SetFolderPermissionIfRequired(Path.GetDirectoryName(m_CatalogueDatabaseFileName));
					
					//
					// DownloadStream the update files
					// 
					Downloader updateInfoFileDownloader = new Downloader();
            		updateInfoFileDownloader.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(UpdateIndexFileDownloader_DownloadProgressChanged);
            		updateInfoFileDownloader.DownloadDataCompleted += new System.Net.DownloadDataCompletedEventHandler(UpdateIndexFileDownloader_DownloadDataCompleted);
            		updateInfoFileDownloader.DownloadStreamAsync(UpdateIndexInfoFileUrl);
            		
                	break;
                	
				case "CatalogueDatabaseUpdateIndex":
                	//
                	// Store file in update directory
                	//
                	try
                	{
                		// The permission call targets the parent of the update folder, because the
                		// update folder itself may not exist until the next line creates it.
                		PermissionTools.SetFolderPermissionIfRequired(Path.GetDirectoryName(m_CatalogueUpdatePath));
                		
                		if(!Directory.Exists(m_CatalogueUpdatePath))
                			Directory.CreateDirectory(m_CatalogueUpdatePath);

                		// The index is saved under the last segment of its URL.
                		// DeleteDownloadFiles rebuilds the same name from the same URL to remove
                		// it.
                		FileUtilities.BytesToFile(e.Result, Path.Combine(m_CatalogueUpdatePath, Path.GetFileName(m_UpdateIndexInfoFileUrl)));
                	}
                	catch(Exception storeDataFileException)
                	{
						ErrorEventArgs errorArgs = new ErrorEventArgs(ErrorType.Exception, storeDataFileException.Message, storeDataFileException);
		            	InvokeError(errorArgs);
		            	InvokeAborted(new AbortEventArgs(AbortReason.Exception, errorArgs.Message, errorArgs));
						return;
                	}

                	CatalogueDatabaseUpdateIndex catalogueDatabaseUpdateIndex = (CatalogueDatabaseUpdateIndex)resultObject;
                	InvokeDownloadIndexInfoFileFinished(new DownloadUpdateIndexFileCompletedEventArgs(e, null));

                    //
                    // Check for relevant update
                    //
                    m_RelevantUpdate = (CatalogueDatabaseUpdateInformation)catalogueDatabaseUpdateIndex.RelevantUpdates(m_CatalogueExecutable.Version, m_CatalogueDatabaseTimestamp);

                    //
                    // Proceed if relevant update available
                    //
                    if(m_RelevantUpdate != null)
                    {
                        //
                        // Check if update is aborted
                        //
                        if(m_Cancel)
                        {
                            InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Download of the database update files is aborted.", null));
	                        return;
                        }

                        //
                        // Invoke the ReportRelevantUpdate event.
                        //
                        InvokeReportRelevantUpdate(new ReportRelevantUpdateEventArgs(m_RelevantUpdate, catalogueDatabaseUpdateIndex));

                        // Kept for PerformUpdate, which runs later, after all downloads have
                        // finished.
                        m_DialuxCloseRequired = m_RelevantUpdate.DialuxCloseRequired;

                        //
                        // Invoke the DownloadRelevantUpdateRequest event.
                        //
                        this.InvokeDownloadRelevantUpdateRequest(new RequestEventArgs("New catalogue database update available", m_RelevantUpdate));
                        
						//
						// Check if update is aborted
						//
                        if(m_Cancel)
                        {
                            InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Download of the database update files is aborted.", null));
	                        return;
                        }

	                    //
                        // Invoke the DownloadRelevantUpdateStarting event.
                        //
                        InvokeDownloadRelevantUpdateStarting(new EventArgs());

						//
						// Get index of file to download
						//
                        m_RelevantUpdateFileIndex = GetMissingUpdateFileIndex(0, ref m_RelevantUpdate, m_CatalogueUpdatePath);
                        // Count here means every file is already on disk with a matching checksum,
                        // so the update is installed without downloading anything.
                        if(m_RelevantUpdateFileIndex != m_RelevantUpdate.UpdateFiles.Count)
                        {
		                    //
							// Check destination path for downloaded database file and update it regarding the execution permission.
							//
							PermissionTools.SetFolderPermissionIfRequired(Path.GetDirectoryName(m_CatalogueDatabaseFileName));
							
		                    //
                            // DownloadStream the Catalogue database update file(s)
                            //
            				Downloader databaseUpdateFileDownloader = new Downloader();
		                    databaseUpdateFileDownloader.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(DatabaseUpdateFileDownloader_DownloadProgressChanged);
            				databaseUpdateFileDownloader.DownloadDataCompleted += new System.Net.DownloadDataCompletedEventHandler(DatabaseUpdateFileDownloader_DownloadDataCompleted);

		                    string updateFileName = Path.Combine(m_CatalogueUpdatePath, Path.GetFileName(m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex].DownloadUrl));
		                    
		                    if(!Directory.Exists(m_CatalogueUpdatePath))
		                    	Directory.CreateDirectory(m_CatalogueUpdatePath);
		                    
		                    //
		                    // Always delete existing update to avoid errors while downloading or moving update file
		                    //
		                    File.Delete(updateFileName);
		                    databaseUpdateFileDownloader.DownloadStreamAsync(m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex].DownloadUrl);
		                }
		            	else
		            	{
							PerformUpdate();
						}
					}
					else
					{
						InvokeFinished(new FinishEventArgs(FinishStatus.UpdateNotNecessary, "The catalogue database is already up to date", m_RelevantUpdate));
					}
                	break;
        	}
		}

        #endregion
        /// <summary>
        /// This is the file-based counterpart of
        /// DatabaseUpdateFileDownloader_DownloadDataCompleted. It has no size or checksum test and
        /// no retry counter; the next scan's MD5 check decides whether the file is fetched again.
        /// </summary>
        private void UpdateFileDownloader_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if(e.Error != null)
            {
				ErrorEventArgs errorArgs = new ErrorEventArgs(ErrorType.Download, "Error while downloading the catalogue database update file.", m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex]);
            	InvokeError(errorArgs);
            	InvokeAborted(new AbortEventArgs(AbortReason.Error, errorArgs.Message, errorArgs));
            	return;
            }

            InvokeDownloadRelevantUpdateFileFinished(new DownloadUpdateFileCompletedEventArgs(e, m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex], null));

			//
			// Check if update is aborted
			//
            if(m_Cancel)
            {
                InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Download of the database update files is aborted.", null));
				return;
            }

			//
			// Get index of file to download
			//
            m_RelevantUpdateFileIndex = GetMissingUpdateFileIndex(m_RelevantUpdateFileIndex, ref m_RelevantUpdate, m_CatalogueUpdatePath);
            if(m_RelevantUpdateFileIndex != m_RelevantUpdate.UpdateFiles.Count)
            {
                //
				// Check destination path for downloaded database file and update it regarding the execution permission.
				//
				PermissionTools.SetFolderPermissionIfRequired(Path.GetDirectoryName(m_CatalogueDatabaseFileName));
				
                //
                // DownloadStream the Catalogue database update file(s)
                //
				Downloader databaseUpdateFileDownloader = new Downloader();
                databaseUpdateFileDownloader.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(DatabaseUpdateFileDownloader_DownloadProgressChanged);
                databaseUpdateFileDownloader.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(UpdateFileDownloader_DownloadFileCompleted);

                string updateFileName = Path.Combine(m_CatalogueUpdatePath, Path.GetFileName(m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex].DownloadUrl));
                
                if(!Directory.Exists(m_CatalogueUpdatePath))
                	Directory.CreateDirectory(m_CatalogueUpdatePath);
                
                //
                // Always delete existing update to avoid errors while downloading or moving update file
                //
                File.Delete(updateFileName);
                databaseUpdateFileDownloader.DownloadAsync(m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex].DownloadUrl, updateFileName);
            }
            else
            {
				PerformUpdate();
			}
        }

		private int GetMissingUpdateFileIndex(int initialIndex, ref CatalogueDatabaseUpdateInformation relevantUpdate, string catalogueUpdatePath)
		{
        	// Scanning starts at initialIndex, so files before it are never checked again. A file
        	// counts as missing when it is absent or when its MD5 differs from OriginFileChecksum.
        	// The result equals UpdateFiles.Count when nothing from initialIndex on is missing,
        	// and callers compare against Count to decide between downloading and PerformUpdate.
        	for(int i = initialIndex; i <= relevantUpdate.UpdateFiles.Count-1; i++)
            {
                CatalogueDatabaseUpdateFileInformation updateFile = relevantUpdate.UpdateFiles[i];
                                    
                //
                // Check if file to download already exist
                //
                if(!File.Exists(Path.Combine(catalogueUpdatePath, Path.GetFileName(updateFile.DownloadUrl))))
                {
                	return i;
                }

                string downloadedFileName = Path.Combine(catalogueUpdatePath, Path.GetFileName(updateFile.DownloadUrl));

				//
				// Check checksum of existing file
				//
    			if(!MD5Hash.Compare(MD5Hash.ComputeFileHash(downloadedFileName), updateFile.OriginFileChecksum, true))
    			{
    				return i;
    			}
			}

    		return relevantUpdate.UpdateFiles.Count;
		}
		
		private void DatabaseUpdateFileDownloader_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
		{
			// The progress event carries the file being downloaded, taken from the current index.
			InvokeDownloadRelevantUpdateFileProgressChanged(new DownloadProgressEventArgs(e, m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex]));
		}
		
		private void DatabaseUpdateFileDownloader_DownloadDataCompleted(object sender, System.Net.DownloadDataCompletedEventArgs e)
		{
			//
			// Download failed?
			//
			if(e.Error != null)
			{
				ErrorEventArgs errorArgs = new ErrorEventArgs(ErrorType.Download, "Error while downloading the catalogue database update file.", m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex]);
            	InvokeError(errorArgs);
            	InvokeAborted(new AbortEventArgs(AbortReason.Error, errorArgs.Message, errorArgs));
				return;
			}
			
            //
            // Check file Size
            //
            try
            {
            	// The cheap length test runs before the MD5 hash. A wrong size or a wrong checksum
            	// does not write the file, so it stays missing or invalid for the next scan.
            	if(e.Result.LongLength == m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex].OriginFileSize)
            	{
            		//
            		// Check checksum
            		//
	    			if(MD5Hash.Compare(MD5Hash.ComputeHash(e.Result), m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex].OriginFileChecksum, true))
	    			{
	                    //
						// Check destination path for downloaded database file and update it regarding the execution permission.
						//
						PermissionTools.SetFolderPermissionIfRequired(Path.GetDirectoryName(m_CatalogueDatabaseFileName));

						//
						// Store file in update directory
						//
                		if(!Directory.Exists(m_CatalogueUpdatePath))
                			Directory.CreateDirectory(m_CatalogueUpdatePath);

    					FileUtilities.BytesToFile(e.Result, Path.Combine(m_CatalogueUpdatePath, Path.GetFileName(m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex].DownloadUrl)));

                        //
                        // Reset retry counter
                        //
                        m_RetryCounter = 0;
            		}
            		else
            		{
						//
						// Increment retry counter
						//
						m_RetryCounter++;
					}
				}
				else
				{
					//
					// Increment retry counter
					//
					m_RetryCounter++;
				}

	            //
	            // Check retry counter
	            //
	            if(m_RetryCounter == m_MaxRetries)
	            {
					ErrorEventArgs errorArgs = new ErrorEventArgs(ErrorType.Download, "The number of maximum download retries was reached.", m_MaxRetries);
            		InvokeError(errorArgs);
            		InvokeAborted(new AbortEventArgs(AbortReason.Error, errorArgs.Message, errorArgs));
            		return;
	            }
			}
			catch(Exception writeUpdateFileException)
			{
				ErrorEventArgs errorArgs = new ErrorEventArgs(ErrorType.Exception, writeUpdateFileException.Message, writeUpdateFileException);
            	InvokeError(errorArgs);
            	InvokeAborted(new AbortEventArgs(AbortReason.Exception, errorArgs.Message, errorArgs));
            	return;
			}
			
            InvokeDownloadRelevantUpdateFileFinished(new DownloadUpdateFileCompletedEventArgs(e, m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex], null));

			//
			// Check if update is aborted
			//
            if(m_Cancel)
            {
                InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Download of the database update files is aborted.", null));
				return;
            }

			//
			// Get index of file to download
			//
            m_RelevantUpdateFileIndex = GetMissingUpdateFileIndex(m_RelevantUpdateFileIndex, ref m_RelevantUpdate, m_CatalogueUpdatePath);
            if(m_RelevantUpdateFileIndex != m_RelevantUpdate.UpdateFiles.Count)
            {
                //
				// Check destination path for downloaded database file and update it regarding the execution permission.
				//
				PermissionTools.SetFolderPermissionIfRequired(Path.GetDirectoryName(m_CatalogueDatabaseFileName));
				
                //
                // DownloadStream the Catalogue database update file(s)
                //
				Downloader databaseUpdateFileDownloader = new Downloader();
                databaseUpdateFileDownloader.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(DatabaseUpdateFileDownloader_DownloadProgressChanged);
                databaseUpdateFileDownloader.DownloadDataCompleted += new System.Net.DownloadDataCompletedEventHandler(DatabaseUpdateFileDownloader_DownloadDataCompleted);
                databaseUpdateFileDownloader.DownloadStreamAsync(m_RelevantUpdate.UpdateFiles[m_RelevantUpdateFileIndex].DownloadUrl);
            }
            else
            {
				PerformUpdate();
			}
		}
		
		#region Update Process
		
		/// <summary>
		/// Perform the update of the catalogue by closing the catalogue and executes/activates update files.
		/// </summary>
		private void PerformUpdate()
		{
            //
            // Invoke the CatalogueDatabaseUpdateRequest event.
            //
            this.InvokeCatalogueDatabaseUpdateRequest(new RequestEventArgs("Ready to update the catalogue database.", m_RelevantUpdate));

            //
            // Check if update is aborted
            //
            if(m_Cancel)
            {
                InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Update of the new catalogue database is aborted.", null));
				return;
            }
            
			if(m_DialuxCloseRequired)
			{
	            //
	            // Check if DIALux is running
	            //
	            while(DIALuxProgram.IsDialuxProcessRunning() && !m_Cancel)
	            {
	                //
	                // Invoke the DialuxClosingRequest event.
	                //
	                InvokeDialuxClosingRequest(new RequestEventArgs("DIALux has to be closed.", null));
	                System.Threading.Thread.Sleep(200);
	            }

                //
				// Check if update is aborted
				//
                if(m_Cancel)
                {
                    InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Installation of the new version is aborted. (DIALux not closed.)", null));
	                return;
                }
			}

			//
            // Close Catalogue program with id/name
            //
			InvokeCatalogueClosing(new CatalogueEventArgs(CatalogueStatus.Closing, "Catalogue will be closed to update the catalogue database.", m_CatalogueExecutable.Executable + " " + m_CatalogueExecutable.StartParameter));

            //
            // Check if update is aborted
            //
            if(m_Cancel)
            {
                InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Update of the new catalogue database is aborted.", null));
				return;
            }
            
            
            
            // A known process id kills just that instance. Without one, every process named after
            // the executable file is killed.
            if(m_CatalogueExecutable.ProcessId != null)
                Processing.KillProcess((int)m_CatalogueExecutable.ProcessId);
            else
                Processing.KillProcess(Path.GetFileNameWithoutExtension(m_CatalogueExecutable.ExecutableFileName));

            //
            // Wait some time for dialux closing
            //
            System.Threading.Thread.Sleep(m_WaitClosing);

            //
			// Raise the Catalogue closed event.
            //
			InvokeCatalogueClosed(new CatalogueEventArgs(CatalogueStatus.Closed, "Catalogue is closed.", m_CatalogueExecutable.Executable + " " + m_CatalogueExecutable.StartParameter));

            //
            // Update Catalogue database
            //
			InvokeCatalogueDatabaseUpdateStarting(new CatalogueEventArgs(CatalogueStatus.Closed, "Catalogue database update will be started.", m_RelevantUpdate));

            //
            // Check if update is aborted
            //
            if(m_Cancel)
            {
                InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Update of the new catalogue database is aborted.", null));
				return;
            }
			
			//
			// Get actual ticks
			//
			long globalBackupTimestamp = DateTime.UtcNow.Ticks;

			//
			// Keep the backups of this update alone
			//
			m_BackupFileNames.Clear();
			
			//
			// Init update success check buffer
			//
			List<bool> unsuccessfulUpdates = new List<bool>(m_RelevantUpdate.UpdateFiles.Count);
			for(int i = 0; i < m_RelevantUpdate.UpdateFiles.Count; i++)
			{
				CatalogueDatabaseUpdateFileInformation file = m_RelevantUpdate.UpdateFiles[i];
				
				unsuccessfulUpdates.Add(false);
				switch(file.UpdateFileType)
				{
					// Each file type uses its own target. Executables and database files use the
					// database path, while plain files go into the catalogue's executable folder.
					// Types other than these three are skipped and count as successful.
					case CatalogueDatabaseUpdateFileType.Executable:
						unsuccessfulUpdates[i] = ExecuteFile(file, globalBackupTimestamp, m_CatalogueUpdatePath, m_CatalogueDatabaseFileName);
						break;
					case CatalogueDatabaseUpdateFileType.Database:
						unsuccessfulUpdates[i] = ExchangeDatabase(file, globalBackupTimestamp, m_CatalogueUpdatePath, m_CatalogueDatabaseFileName);
						break;
					case CatalogueDatabaseUpdateFileType.File:
						unsuccessfulUpdates[i] = ExchangeFile(file, globalBackupTimestamp, m_CatalogueUpdatePath, m_CatalogueExecutable.ExecutablePath);
						break;
				}
			}
			
			// Each entry holds a hasError result, so true means that file failed. One failure is
			// enough to skip the restart and roll back every backup taken in this run, including
			// files that were exchanged successfully.
			if(!unsuccessfulUpdates.Contains(true))
			{
				//
	            // Start Catalogue
	            //
				InvokeCatalogueStarting(new CatalogueEventArgs(CatalogueStatus.Starting, "Catalogue will be started.", m_CatalogueExecutable.Executable + " " + m_CatalogueExecutable.StartParameter));
	            // The catalogue is restarted before cleanup, so it runs again even if deleting
	            // downloads or backups fails.
	            Processing.StartProcess(m_CatalogueExecutable.Executable, ProcessWindowStyle.Normal, m_CatalogueExecutable.StartParameter, false);
				InvokeCatalogueStarted(new CatalogueEventArgs(CatalogueStatus.Started, "Catalogue is started.", m_CatalogueExecutable.Executable + " " + m_CatalogueExecutable.StartParameter));

	            //
	            // Check the DeleteDownloadedFiles property and delete the all downloaded files.
	            //
	            if(m_DeleteDownloadedFiles)
	            	DeleteDownloadFiles(m_CatalogueUpdatePath, Path.GetFileName(m_UpdateIndexInfoFileUrl), m_RelevantUpdate);

	            //
	            // Check the DeleteBackupFiles property and delete the all backup files.
	            //
	            if(m_DeleteBackupFiles)
	            	DeleteBackupFiles(m_CatalogueUpdatePath, m_BackupFileNames);

	            //
	            // Raise the Finished event
	            //
	            InvokeFinished(new FinishEventArgs(FinishStatus.UpdateFinished, "The catalogue database was updated", m_RelevantUpdate));
			}
			else
			{
				//
				// Restore Backups
				//
				foreach(string backupFile in m_BackupFileNames)
				{
					string directoryName = Path.GetDirectoryName(m_BackupOriginFileNames[backupFile]);
					string fileName = Path.GetFileName(backupFile);
					// Backup names are "<timestamp>_<original name>", and the timestamp is a tick
					// count with no underscore, so everything after the first '_' is the original
					// name. For example, "123_cat.db" is restored as "cat.db". The folder comes
					// from the map filled in CreateFileBackup, not from the backup path.
					string destFileName = fileName.Substring(fileName.IndexOf('_') + 1);
					
					if(File.Exists(Path.Combine(directoryName, destFileName)))
						File.Delete(Path.Combine(directoryName, destFileName));
					File.Move(backupFile, Path.Combine(directoryName, destFileName));
				}

	            //
	            // Raise the Aborted event
	            //
	            InvokeFinished(new FinishEventArgs(FinishStatus.UpdateAborted, "The catalogue database update was aborted", m_RelevantUpdate));
			}
		}
		
		/// <summary>
		/// Creates a backup file of the original file before it is replaced by the updated file.
		/// </summary>
		private string CreateFileBackup(long globalBackupTimestamp, string fileName, string catalogueUpdatePath)
		{
			// The folder permission is applied to the parent of the update path before the Backup
			// subfolder is created.
			PermissionTools.SetFolderPermissionIfRequired(Path.GetDirectoryName(catalogueUpdatePath));

			string backupDirectory = Path.Combine(catalogueUpdatePath, "Backup");
        	if(!Directory.Exists(backupDirectory))
        		Directory.CreateDirectory(backupDirectory);
        	
			string backupName = Path.Combine(backupDirectory, globalBackupTimestamp + "_" + Path.GetFileName(fileName));

			// The original is moved, not copied, so after this call the original path is empty
			// until the caller copies the new file there. All backups of one run share the same
			// timestamp prefix.
			File.Move(fileName, backupName);
			// The map is keyed by the backup path, and the rollback relies on it to find the
			// original folder. It is never cleared, but a repeated key overwrites the old entry.
			m_BackupOriginFileNames[backupName] = fileName;
			
			return backupName;
		}

		/// <summary>
		/// Combines a folder with a file name of the update index; throws when the file would lie outside the folder.
		/// </summary>
		private static string CombineInFolder(string folder, string fileName)
		{
			// The folder gets exactly one trailing separator before the prefix test. Without it,
			// "C:\Cat" would also match "C:\Catalog\x.db". GetFullPath resolves ".." first, so a
			// name like "..\x.db" ends up outside the folder and is rejected.
			string folderPath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string filePath = Path.GetFullPath(Path.Combine(folderPath, fileName));

			// The test is ordinal, so it is case sensitive. A name that resolves inside the folder
			// but under a different letter case also throws.
			if(!filePath.StartsWith(folderPath, StringComparison.Ordinal))
				throw new UnauthorizedAccessException("The update file " + fileName + " lies outside " + folder + ".");

			return filePath;
		}

        /// <summary>
        /// Exchanges the Database.
        /// </summary>
        private bool ExchangeDatabase(CatalogueDatabaseUpdateFileInformation updateFileInformation, long globalBackupTimestamp, string catalogueUpdatePath, string catalogueDatabaseFileName)
        {
            bool hasError = false;

			try
			{
				string existingDatabasePath = CombineInFolder(Path.GetDirectoryName(catalogueDatabaseFileName), updateFileInformation.OriginFileName);

				// A missing database is not an error here; it is simply installed without a
				// backup.
				if(File.Exists(existingDatabasePath))
				{
					m_BackupFileNames.Add(CreateFileBackup(globalBackupTimestamp, existingDatabasePath, catalogueUpdatePath));
				}
				
				File.Copy(Path.Combine(catalogueUpdatePath, Path.GetFileName(updateFileInformation.DownloadUrl)), existingDatabasePath, true);
				//
				// If required, refresh database file access permission
				//
				PermissionTools.SetFilePermissionIfRequired(existingDatabasePath);
			}
			catch
			{
				hasError = true;
			}

			return hasError;
		}

		/// <summary>
		/// Exchanges the file with update file.
		/// </summary>
		private bool ExchangeFile(CatalogueDatabaseUpdateFileInformation updateFileInformation, long globalBackupTimestamp, string catalogueUpdatePath, string cataloguePath)
		{
			bool hasError = false;
			
			try
			{
				string oldFile = CombineInFolder(cataloguePath, updateFileInformation.OriginFileName);

				if(File.Exists(oldFile))
				{
					string existingFileVersion = FileVersionInfo.GetVersionInfo(oldFile).FileVersion;
					// The file is replaced only when CompareVersion returns 1. Otherwise the
					// existing file stays, no backup is taken, and the method still reports
					// success.
					if(FileUtilities.CompareVersion(updateFileInformation.OriginFileVersion, existingFileVersion) == 1)
					{
						m_BackupFileNames.Add(CreateFileBackup(globalBackupTimestamp, oldFile, catalogueUpdatePath));
						File.Copy(Path.Combine(catalogueUpdatePath, Path.GetFileName(updateFileInformation.DownloadUrl)), oldFile, true);
						//
						// If required, refresh database file access permission
						//
						PermissionTools.SetFilePermissionIfRequired(oldFile);
					}
				}
				else
				{
					// No existing file means nothing to back up. The copy does not overwrite, so
					// if a file appears at that path in the meantime the copy throws and the
					// update is counted as failed.
					File.Copy(Path.Combine(catalogueUpdatePath, Path.GetFileName(updateFileInformation.DownloadUrl)), oldFile);
					//
					// If required, refresh database file access permission
					//
					PermissionTools.SetFilePermissionIfRequired(oldFile);
				}
			}
			catch
			{
				hasError = true;
			}

			return hasError;
		}

		/// <summary>
		/// Executes the update file with the database file name as its argument, after a backup of the database.
		/// </summary>
		private bool ExecuteFile(CatalogueDatabaseUpdateFileInformation updateFileInformation, long globalBackupTimestamp, string catalogueUpdatePath, string catalogueDatabaseFileName)
		{
			bool hasError = false;

			try
			{
				string backupFileName = CreateFileBackup(globalBackupTimestamp, catalogueDatabaseFileName, catalogueUpdatePath);
				m_BackupFileNames.Add(backupFileName);
				// The original database is moved into the backup and then copied back. The update
				// program therefore works on a copy, and the untouched original stays available
				// for the rollback in PerformUpdate.
				File.Copy(backupFileName, catalogueDatabaseFileName);

				// The path is wrapped in quotes so it reaches the update program as one argument
				// even when it contains spaces. A nonzero exit code is treated as a failed update.
				Process updateProcess = Processing.StartProcess(Path.Combine(catalogueUpdatePath, Path.GetFileName(updateFileInformation.DownloadUrl)), ProcessWindowStyle.Hidden, "\"" + catalogueDatabaseFileName + "\"", true);
				hasError = updateProcess.ExitCode != 0;
			}
			catch
			{
				hasError = true;
			}

			return hasError;
		}

        private void DeleteDownloadFiles(string catalogueUpdatePath, string updateIndexFilename, CatalogueDatabaseUpdateInformation relevantUpdate)
        {
            try
            {
                File.Delete(Path.Combine(catalogueUpdatePath, updateIndexFilename));
                
                foreach(CatalogueDatabaseUpdateFileInformation updateFile in relevantUpdate.UpdateFiles)
                {
                    File.Delete(Path.Combine(catalogueUpdatePath, Path.GetFileName(updateFile.DownloadUrl)));
                }
                
                // The update folder is removed only when it is empty. Errors are swallowed, so a
                // cleanup failure never changes the outcome reported by Finished.
                string[] files = Directory.GetFiles(catalogueUpdatePath, "*.*");
                if(files.LongLength == 0)
                    Directory.Delete(catalogueUpdatePath);
            }
            catch
            {
            }
        }


        private void DeleteBackupFiles(string catalogueUpdatePath, List<string> backupFileNames)
        {
            try
            {
            	foreach(string fileName in backupFileNames)
                {
                    File.Delete(Path.Combine(Path.Combine(catalogueUpdatePath, "Backup"), Path.GetFileName(fileName)));
                }
            	
            	// Backup names are rebuilt from the file name alone, which only works because
            	// CreateFileBackup always writes into "Backup" under the update path. The folder
            	// is removed when nothing else is left in it.
            	string[] files = Directory.GetFiles(Path.Combine(catalogueUpdatePath, "Backup"), "*.*");
                if(files.LongLength == 0)
                    Directory.Delete(Path.Combine(catalogueUpdatePath, "Backup"));
            }
            catch
            {
            }
        }
		
		#endregion

        #region Events
		
		#region Check
		
		#region Starting

		/// <summary>
		/// Occurs, when the updating job will be started
		/// </summary>
		public event EventHandler Starting;
		
		/// <summary>
		/// Raises the Starting event.
		/// </summary>
		private void InvokeStarting(EventArgs e)
		{
			if(Starting != null)
				Starting(this, e);
		}
		
		#endregion

		#region Finished

		/// <summary>
		/// Occurs, when the updating job was successfully finished.
		/// </summary>
		public event EventHandler<FinishEventArgs> Finished;

		/// <summary>
		/// Raises the Finished event.
		/// </summary>
		private void InvokeFinished(FinishEventArgs e)
		{
			if(Finished != null)
				Finished(this, e);
		}

		#endregion

		#region Aborted

		/// <summary>
		/// Occurs, when the updating job was aborted.
		/// </summary>
		public event EventHandler<AbortEventArgs> Aborted;

		/// <summary>
		/// Raises the Aborted event.
		/// </summary>
		private void InvokeAborted(AbortEventArgs e)
		{
			if(Aborted != null)
				Aborted(this, e);
		}

		#endregion

		#region Error

		/// <summary>
		/// Occurs, when an error occured during the check.
		/// </summary>
		public event EventHandler<ErrorEventArgs> Error;

		/// <summary>
		/// Raises the Error event.
		/// </summary>
		private void InvokeError(ErrorEventArgs e)
		{
			if(Error != null)
				Error(this, e);
		}

		#endregion


		#region Check Update Info

		#region ReceivedRedirectInformation

		/// <summary>
		/// Occurs, when the downloaded index file contains redirect url information instead of a catalogue database update index.
		/// </summary>
		public event EventHandler<DownloadUpdateIndexFileCompletedEventArgs> ReceivedRedirectInformation;
		
		/// <summary>
		/// Raises the ReceivedRedirectInformation event.
		/// </summary>
		private void InvokeReceivedRedirectInformation(DownloadUpdateIndexFileCompletedEventArgs e)
		{
			if(ReceivedRedirectInformation != null)
				ReceivedRedirectInformation(this, e);
		}
		
		#endregion
		
		#region DownloadIndexInfoFileProgressChanged

		/// <summary>
		/// Occurs, when the download progress of the update index information file is changed.
		/// </summary>
		public event EventHandler<DownloadProgressEventArgs> DownloadIndexInfoFileProgressChanged;
		
		/// <summary>
		/// Raises the DownloadIndexInfoFileProgressChanged event.
		/// </summary>
		private void InvokeDownloadIndexInfoFileProgressChanged(DownloadProgressEventArgs e)
		{
			if(DownloadIndexInfoFileProgressChanged != null)
				DownloadIndexInfoFileProgressChanged(this, e);
		}
		
		#endregion
		
		#region DownloadIndexInfoFileFinished

		/// <summary>
		/// Occurs when the download of the update index information file has finished.
		/// </summary>
		public event EventHandler<DownloadUpdateIndexFileCompletedEventArgs> DownloadIndexInfoFileFinished;
		
		/// <summary>
		/// Raises the DownloadIndexInfoFileFinished event.
		/// </summary>
		private void InvokeDownloadIndexInfoFileFinished(DownloadUpdateIndexFileCompletedEventArgs e)
		{
			if(DownloadIndexInfoFileFinished != null)
				DownloadIndexInfoFileFinished(this, e);
		}

		#endregion
		
		#region ReportRelevantUpdate

		/// <summary>
		/// Occurs, when the a relevant catalogue update is available
		/// </summary>
		public event EventHandler<ReportRelevantUpdateEventArgs> ReportRelevantUpdate;
		
		/// <summary>
		/// Raises the ReportRelevantUpdate event.
		/// </summary>
		private void InvokeReportRelevantUpdate(ReportRelevantUpdateEventArgs e)
		{
			if(ReportRelevantUpdate != null)
				ReportRelevantUpdate(this, e);
		}
		
		#endregion

		#endregion

		#region Download Database Update

		/// <summary>
		/// Occurs, when the download of the database update files is requested.
		/// </summary>
		public event EventHandler<RequestEventArgs> DownloadRelevantUpdateRequest;
		
		/// <summary>
		/// Raises the DownloadRelevantUpdateRequest event.
		/// </summary>
		private void InvokeDownloadRelevantUpdateRequest(RequestEventArgs e)
		{
			if(DownloadRelevantUpdateRequest != null)
				DownloadRelevantUpdateRequest(this, e);
		}
		
		/// <summary>
		/// Occurs, when the download of the database update files will be started.
		/// </summary>
		public event EventHandler DownloadRelevantUpdateStarting;
		
		/// <summary>
		/// Raises the DownloadRelevantUpdateStarting event.
		/// </summary>
		private void InvokeDownloadRelevantUpdateStarting(EventArgs e)
		{
			if(DownloadRelevantUpdateStarting != null)
				DownloadRelevantUpdateStarting(this, e);
		}

		/// <summary>
		/// Occurs, when the download progress of the database update file is changed.
		/// </summary>
		public event EventHandler<DownloadProgressEventArgs> DownloadRelevantUpdateFileProgressChanged;
		
		/// <summary>
		/// Raises the DownloadRelevantUpdateFileProgressChanged event.
		/// </summary>
		private void InvokeDownloadRelevantUpdateFileProgressChanged(DownloadProgressEventArgs e)
		{
			if(DownloadRelevantUpdateFileProgressChanged != null)
				DownloadRelevantUpdateFileProgressChanged(this, e);
		}
		
		/// <summary>
		/// Occurs when the download of the database update files has finished.
		/// </summary>
		public event EventHandler<DownloadUpdateFileCompletedEventArgs> DownloadRelevantUpdateFileFinished;
		
		/// <summary>
		/// Raises the DownloadRelevantUpdateFileFinished event.
		/// </summary>
		private void InvokeDownloadRelevantUpdateFileFinished(DownloadUpdateFileCompletedEventArgs e)
		{
			if(DownloadRelevantUpdateFileFinished != null)
				DownloadRelevantUpdateFileFinished(this, e);
		}

		#endregion

		#region Update Database

		/// <summary>
		/// Occurs, when the update of the catalogue database is requested.
		/// </summary>
		public event EventHandler<RequestEventArgs> CatalogueDatabaseUpdateRequest;
		
		/// <summary>
		/// Raises the CatalogueDatabaseUpdateRequest event.
		/// </summary>
		private void InvokeCatalogueDatabaseUpdateRequest(RequestEventArgs e)
		{
			if(CatalogueDatabaseUpdateRequest != null)
				CatalogueDatabaseUpdateRequest(this, e);
		}
		
		#endregion
		
		#region DIALux
		
		/// <summary>
		/// Occurs, when DIALux has to be closed before the update can proceed.
		/// </summary>
		public event EventHandler<RequestEventArgs> DialuxClosingRequest;
		
		/// <summary>
		/// Raises the DialuxClosingRequest event.
		/// </summary>
		private void InvokeDialuxClosingRequest(RequestEventArgs e)
		{
			if(DialuxClosingRequest != null)
				DialuxClosingRequest(this, e);
		}
		
		/// <summary>
		/// Occurs, when DIALux will be closed.
		/// </summary>
		public event EventHandler<CatalogueEventArgs> DialuxClosing;
		
		/// <summary>
		/// Raises the DialuxClosing event.
		/// </summary>
		private void InvokeDialuxClosing(CatalogueEventArgs e)
		{
			if(DialuxClosing != null)
				DialuxClosing(this, e);
		}
		
		#endregion
		
		#region Catalogue
		
		#region Closing
		
		/// <summary>
		/// Occurs, when the updating job will close the catalogue to replace catalogue files.
		/// </summary>
		public event EventHandler<CatalogueEventArgs> CatalogueClosing;
		
		/// <summary>
		/// Raises the CatalogueClosing event.
		/// </summary>
		private void InvokeCatalogueClosing(CatalogueEventArgs e)
		{
			if(CatalogueClosing != null)
				CatalogueClosing(this, e);
		}
		
		#endregion

		#region Closed
		
		/// <summary>
		/// Occurs, when the updating job closed the catalogue to replace catalogue files.
		/// </summary>
		public event EventHandler<CatalogueEventArgs> CatalogueClosed;
		
		/// <summary>
		/// Raises the CatalogueClosed event.
		/// </summary>
		private void InvokeCatalogueClosed(CatalogueEventArgs e)
		{
			if(CatalogueClosed != null)
				CatalogueClosed(this, e);
		}
		
		#endregion
		
		#region Update Database Starting
		
		/// <summary>
		/// Occurs when the installation of a catalogue database update is started
		/// </summary>
		public event EventHandler<CatalogueEventArgs> CatalogueDatabaseUpdateStarting;
		
		/// <summary>
		/// Raises the CatalogueDatabaseUpdateStarting event.
		/// </summary>
		private void InvokeCatalogueDatabaseUpdateStarting(CatalogueEventArgs e)
		{
			if(CatalogueDatabaseUpdateStarting != null)
				CatalogueDatabaseUpdateStarting(this, e);
		}
		
		#endregion
		
		#region Starting
		
		/// <summary>
		/// Occurs when the catalogue application will be started after the update
		/// </summary>
		public event EventHandler<CatalogueEventArgs> CatalogueStarting;
		
		/// <summary>
		/// Raises the CatalogueStarting event.
		/// </summary>
		private void InvokeCatalogueStarting(CatalogueEventArgs e)
		{
			if(CatalogueStarting != null)
				CatalogueStarting(this, e);
		}
		
		#endregion

		#region Started
		
		/// <summary>
		/// Occurs, when the updating job started the catalogue.
		/// </summary>
		public event EventHandler<CatalogueEventArgs> CatalogueStarted;
		
		/// <summary>
		/// Raises the CatalogueStarted event.
		/// </summary>
		private void InvokeCatalogueStarted(CatalogueEventArgs e)
		{
			if(CatalogueStarted != null)
				CatalogueStarted(this, e);
		}
		
		#endregion

		#endregion

		#endregion
		
		#endregion
	}
}

/*
 * Runs a catalogue update as a chain of asynchronous steps and reports each stage through events.
 * It checks the host, then downloads and deserializes an update-information file, following
 * checksum-verified redirections. It compares the release version with the installed executable,
 * reuses or downloads and verifies the setup file, ends the running catalogue, runs the setup on a
 * background worker and restarts the catalogue. Control passes from StartUpdate through download
 * and worker callbacks into PerformUpdateDownload and PerformUpdate, so after StartUpdate returns
 * the rest runs wherever those callbacks are raised. Failures raise Error and then Aborted, while
 * the cut-off criterion and user cancels raise only Aborted. The steps share the current
 * information URL, the release information and a cancel flag, and Cancel takes effect only at the
 * flag checks placed right after certain events.
 */
using System;

using Landeno.IO;
using Landeno.Net;
using Landeno.Security.Cryptography;

namespace Landeno.Catalogues.Update
{
    /// <summary>
    /// Provides a standard catalogue update manager.
    /// </summary>
    public class StandardCatalogueUpdateManager
    {
        /// <summary>
        /// Gets or sets the update information file URL.
        /// </summary>
        /// <value>The update information file URL.</value>
        public string UpdateInfoFileUrl
        {
            get
            {
                return m_UpdateInfoFileUrl;
            }
            set
            {
                m_UpdateInfoFileUrl = value;
            }
        }

        /// <summary>
        /// Read by StartUpdate and replaced by a verified redirection URL, so after a redirect both
        /// the property and any later StartUpdate use the new location.
        /// </summary>
        private string m_UpdateInfoFileUrl = "";

        /// <summary>
        /// Gets or sets the information about the catalogue executable.
        /// </summary>
        /// <value>The information about the catalogue executable.</value>
        public CatalogueExecutableInformation CatalogueExecutable
        {
            get
            {
                return m_CatalogueExecutable;
            }
            set
            {
                m_CatalogueExecutable = value;
            }
        }

        /// <summary>
        /// Supplies the installed version used in the release comparison, and the executable,
        /// process id and start parameter used to end and restart the catalogue.
        /// </summary>
        private CatalogueExecutableInformation m_CatalogueExecutable = new CatalogueExecutableInformation();

        /// <summary>
        /// Gets or sets catalogue update path.
        /// </summary>
        /// <value>Catalogue update path.</value>
        public string CatalogueUpdatePath
        {
            get
            {
                return m_CatalogueUpdatePath;
            }
            set
            {
                m_CatalogueUpdatePath = value;
            }
        }

        /// <summary>
        /// Folder that receives the setup file; it is combined with the release file name for the
        /// download target, the consistency check and the setup launch.
        /// </summary>
        private string m_CatalogueUpdatePath = "";

        /// <summary>
        /// Release information from the last information file received. It is null until one
        /// arrives and is read by every later step, so PerformUpdateDownload, IsSetupFileConsistent
        /// and PerformUpdate must only run after it is set.
        /// </summary>
        private CatalogueUpdateReleaseInformation m_DownloadFileInfo;

        /// <summary>
        /// StartUpdate clears this flag and Cancel sets it. It is read only at checkpoints in
        /// PerformUpdateDownload and PerformUpdate, so a request made during a download or while
        /// the setup runs has no effect until a checkpoint is reached.
        /// </summary>
        private bool m_Cancel;

        /// <summary>
        /// Initializes a new instance of the <see cref="StandardCatalogueUpdateManager"/> class.
        /// </summary>
        /// <param name='updateInfoFileUrl'>The update information file URL.</param>
        /// <param name='catalogueExecutableInformation'>The catalogue executable information.</param>
        /// <param name='catalogueUpdatePath'>The catalogue update path.</param>
        public StandardCatalogueUpdateManager(string updateInfoFileUrl, CatalogueExecutableInformation catalogueExecutableInformation, string catalogueUpdatePath)
        {
            m_UpdateInfoFileUrl = updateInfoFileUrl;
            m_CatalogueExecutable = catalogueExecutableInformation;
            m_CatalogueUpdatePath = catalogueUpdatePath;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StandardCatalogueUpdateManager"/> class.
        /// </summary>
        /// <param name='updateInfoFileUrl'>The update information file URL.</param>
        /// <param name='catalogueProcessId'>The catalogue process id.</param>
        /// <param name='catalogueFileName'>The catalogue file name.</param>
        /// <param name='catalogueStartParameter'>The catalogue start parameter.</param>
        /// <param name='catalogueUpdatePath'>The catalogue update path.</param>
        public StandardCatalogueUpdateManager(string updateInfoFileUrl, int catalogueProcessId, string catalogueFileName, string catalogueStartParameter, string catalogueUpdatePath)
        {
            m_UpdateInfoFileUrl = updateInfoFileUrl;
            m_CatalogueUpdatePath = catalogueUpdatePath;
            // Builds the executable information from the name and parameter, then sets ProcessId
            // so PerformUpdate ends exactly that process instead of looking it up by name.
            m_CatalogueExecutable = new CatalogueExecutableInformation(catalogueFileName, catalogueStartParameter);
            m_CatalogueExecutable.ProcessId = catalogueProcessId;
        }

        /// <summary>
        /// Starts the update.
        /// </summary>
        public void StartUpdate()
        {
            // Cleared first so that a Cancel from an earlier run does not stop this one.
            m_Cancel = false;

            InvokeStarting(new EventArgs());

            var uri = new Uri(m_UpdateInfoFileUrl);

            // An unreachable host is an error. A reachable host without the information file,
            // tested next, is treated as having no update.
            if (!Connection.IsAvailable(uri.GetLeftPart(UriPartial.Authority)))
            {
                var error = new ErrorEventArgs(ErrorType.ConnectingUrl, "Error while connecting update location.", m_UpdateInfoFileUrl);
                InvokeError(error);
                InvokeAborted(new AbortEventArgs(AbortReason.Error, error.Message, error));
                return;
            }

            if (!Connection.IsAvailable(m_UpdateInfoFileUrl))
            {
                // No release information exists yet, so the finish event carries a null payload.
                InvokeFinished(new FinishEventArgs(FinishStatus.UpdateNotNecessary, "No update available.", null));
                return;
            }

            PermissionTools.SetFolderPermissionIfRequired(m_CatalogueUpdatePath);

            // The download is asynchronous; StartUpdate returns here and the flow continues in
            // UpdateInfoFileDownloader_DownloadDataCompleted.
            var updateInfoFileDownloader = new Downloader();
            updateInfoFileDownloader.DownloadDataCompleted += UpdateInfoFileDownloader_DownloadDataCompleted;
            updateInfoFileDownloader.DownloadStreamAsync(UpdateInfoFileUrl);
        }

        /// <summary>
        /// Cancels the update.
        /// </summary>
        public void Cancel()
        {
            m_Cancel = true;
        }

        /// <summary>
        /// Handles the information file for both the first request and each redirection. It then
        /// redirects, finishes without an update, reuses an existing setup file or starts a new
        /// download.
        /// </summary>
        private void UpdateInfoFileDownloader_DownloadDataCompleted(object sender, System.Net.DownloadDataCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                var error = new ErrorEventArgs(ErrorType.Download, "Error while downloading update information file.", m_UpdateInfoFileUrl);
                InvokeError(error);
                InvokeAborted(new AbortEventArgs(AbortReason.Error, error.Message, error));
                return;
            }

            object obj = null;

            // Tries the binary format first and falls back to SOAP. The run is aborted only when
            // both fail, and the SOAP exception is reported as the cause.
            try
            {
                obj = DataStreamUtilities.Deserialize(e.Result, new UpdateInformationBinder());
            }
            catch
            {
                try
                {
                    obj = DataStreamUtilities.DeserializeSoap(e.Result, new UpdateInformationBinder());
                }
                catch (Exception ee)
                {
                    var error = new ErrorEventArgs(ErrorType.Exception, ee.Message, ee);
                    InvokeError(error);
                    InvokeAborted(new AbortEventArgs(AbortReason.Exception, error.Message, error));
                    return;
                }
            }

            // Dispatches on the simple type name. Any other type matches no case, so the run ends
            // here without raising Finished or Aborted.
            switch (obj.GetType().Name)
            {
                case "UrlRedirectInformation":
                    {
                        var redirectioninfo = (UrlRedirectInformation)obj;

                        // The redirection carries an MD5 of its own URL. If the hash computed from
                        // Url does not match UrlCheckSum, the redirection is rejected and the
                        // stored URL is kept.
                        if (!MD5Hash.Compare(redirectioninfo.UrlCheckSum, MD5Hash.ComputeHash(redirectioninfo.Url), true))
                        {
                            var error = new ErrorEventArgs(ErrorType.InvalidChecksum, "Catalogue update redirection url is invalid.", m_UpdateInfoFileUrl);
                            InvokeError(error);
                            InvokeAborted(new AbortEventArgs(AbortReason.Error, error.Message, error));
                            return;
                        }

                        // Replacing the stored URL and subscribing this same handler again lets
                        // redirections chain, each one verified the same way.
                        m_UpdateInfoFileUrl = redirectioninfo.Url;

                        PermissionTools.SetFolderPermissionIfRequired(m_CatalogueUpdatePath);

                        var updateInfoFileDownloader = new Downloader();
                        updateInfoFileDownloader.DownloadDataCompleted += UpdateInfoFileDownloader_DownloadDataCompleted;
                        updateInfoFileDownloader.DownloadStreamAsync(m_UpdateInfoFileUrl);
                    }
                    break;

                case "CatalogueUpdateReleaseInformation":
                    {
                        var updateinformation = (CatalogueUpdateReleaseInformation)obj;

                        // Stored before the version check so that later steps and the event
                        // payloads can use it.
                        m_DownloadFileInfo = updateinformation;

                        // Only a CompareVersion result of 1 for the release version against the
                        // installed version leads to an update; any other result finishes with
                        // UpdateNotNecessary.
                        switch (FileUtilities.CompareVersion(updateinformation.Version, m_CatalogueExecutable.Version))
                        {
                            case 1:

                                if (!updateinformation.IgnoreReleaseCutOffDate)
                                {
                                    // Only the date parts are compared. A cut-off day earlier than
                                    // today aborts with UpdateCriterion, while today or a later
                                    // day continues; IgnoreReleaseCutOffDate skips this test.
                                    if (updateinformation.ReleaseCutOffDate.Date.CompareTo(DateTime.Now.Date) == -1)
                                    {
                                        InvokeAborted(new AbortEventArgs(AbortReason.UpdateCriterion, "Cut off date is not expired.", m_DownloadFileInfo));
                                        return;
                                    }
                                }

                                // A setup file already in the update folder is reused if it passes
                                // the size and checksum test. A missing or inconsistent file is
                                // downloaded again.
                                if (System.IO.File.Exists(System.IO.Path.Combine(m_CatalogueUpdatePath, m_DownloadFileInfo.FileName)))
                                {
                                    switch (IsSetupFileConsistent())
                                    {
                                        // PerformUpdate repeats the consistency check, so on this
                                        // path the file is read and hashed twice.
                                        case FileConsistencyCheckResult.Consistent: PerformUpdate();
                                            break;
                                        default: PerformUpdateDownload();
                                            break;
                                    }
                                }
                                else
                                {
                                    PerformUpdateDownload();
                                }
                                break;

                            default: InvokeFinished(new FinishEventArgs(FinishStatus.UpdateNotNecessary, "A catalogue update is not necessary.", m_DownloadFileInfo));
                                break;
                        }
                    }
                    break;
            }
        }

        

        /// <summary>
        /// Downloads the setup file into the update folder, first giving DownloadRequest handlers a
        /// chance to call Cancel.
        /// </summary>
        private void PerformUpdateDownload()
        {
            if (m_Cancel)
            {
                InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Download of the new version is aborted.", null));
                return;
            }

            InvokeDownloadRequest(new RequestEventArgs("New catalogue version available", m_DownloadFileInfo));

            // Events are raised synchronously, so a Cancel call from a DownloadRequest handler is
            // caught by this check before anything is fetched.
            if (m_Cancel)
            {
                InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Download of the new version is aborted.", null));
                return;
            }

            var url = m_DownloadFileInfo.Url + "/" + m_DownloadFileInfo.FileName;

            if (!Connection.IsAvailable(url))
            {
                var error = new ErrorEventArgs(ErrorType.ConnectingUrl, "Error while connecting update location.", url);
                InvokeError(error);
                InvokeAborted(new AbortEventArgs(AbortReason.Error, error.Message, error));
                return;
            }

            PermissionTools.SetFolderPermissionIfRequired(m_CatalogueUpdatePath);

            var updateFileDownloader = new Downloader();
            updateFileDownloader.DownloadProgressChanged += UpdateFileDownloader_DownloadProgressChanged;
            updateFileDownloader.DownloadFileCompleted += UpdateFileDownloader_DownloadFileCompleted;

            var filepath = System.IO.Path.Combine(m_CatalogueUpdatePath, m_DownloadFileInfo.FileName);

            // The folder must exist before File.Delete, which throws for a missing directory but
            // not for a missing file.
            if (!System.IO.Directory.Exists(m_CatalogueUpdatePath))
            {
                System.IO.Directory.CreateDirectory(m_CatalogueUpdatePath);
            }

            // Removes any earlier copy that failed the consistency test, so the download writes a
            // fresh file.
            System.IO.File.Delete(filepath);

            // Progress and completion arrive through the two handlers subscribed above.
            updateFileDownloader.DownloadAsync(url, filepath);
        }

        /// <summary>
        /// A failed download aborts before DownloadFinished is raised. After a successful one,
        /// PerformUpdate verifies and installs the file.
        /// </summary>
        private void UpdateFileDownloader_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                var error = new ErrorEventArgs(ErrorType.Download, "Error while downloading new catalogue setup file.", m_DownloadFileInfo.Url + "\\" + m_DownloadFileInfo.FileName);
                InvokeError(error);
                InvokeAborted(new AbortEventArgs(AbortReason.Error, error.Message, error));
                return;
            }

            InvokeDownloadFinished(new DownloadCompletedEventArgs(m_DownloadFileInfo, e, m_CatalogueUpdatePath));

            PerformUpdate();
        }

        /// <summary>
        /// Forwards each progress report of the setup download, wrapping the downloader's event
        /// data.
        /// </summary>
        private void UpdateFileDownloader_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            InvokeDownloadProgressChanged(new DownloadProgressEventArgs(e, null));
        }

        private void UpdateFileDownloader_DownloadDataCompleted(object sender, System.Net.DownloadDataCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                var error = new ErrorEventArgs(ErrorType.Download, "Error while downloading new catalogue setup file.", m_DownloadFileInfo.Url + "\\" + m_DownloadFileInfo.FileName);
                InvokeError(error);
                InvokeAborted(new AbortEventArgs(AbortReason.Error, error.Message, error));
                return;
            }

            try
            {
                if (!System.IO.Directory.Exists(m_CatalogueUpdatePath))
                {
                    System.IO.Directory.CreateDirectory(m_CatalogueUpdatePath);
                }

                FileUtilities.BytesToFile(e.Result, System.IO.Path.Combine(m_CatalogueUpdatePath, m_DownloadFileInfo.FileName));
            }
            catch (Exception ee)
            {
                var error = new ErrorEventArgs(ErrorType.Exception, ee.Message, ee);
                InvokeError(error);
                InvokeAborted(new AbortEventArgs(AbortReason.Exception, error.Message, error));
                return;
            }

            InvokeDownloadFinished(new DownloadCompletedEventArgs(m_DownloadFileInfo, e, m_CatalogueUpdatePath));

            PerformUpdate();
        }

        /// <summary>
        /// Checks the size first, so a file of the wrong length is rejected without being read.
        /// Otherwise the whole file is read into memory and its MD5 compared with FileChecksum.
        /// FileInfo.Length throws for a missing file, and callers reach this only after the file
        /// was found or has just been downloaded.
        /// </summary>
        private FileConsistencyCheckResult IsSetupFileConsistent()
        {
            var filedata = new System.IO.FileInfo(System.IO.Path.Combine(m_CatalogueUpdatePath, m_DownloadFileInfo.FileName));

            if (m_DownloadFileInfo.FileSize != filedata.Length) return FileConsistencyCheckResult.InvalidSize;

            if (!MD5Hash.Compare(m_DownloadFileInfo.FileChecksum, MD5Hash.ComputeHash(FileUtilities.FileToBytes(System.IO.Path.Combine(m_CatalogueUpdatePath, m_DownloadFileInfo.FileName))), true)) return FileConsistencyCheckResult.InvalidChecksum;

            return FileConsistencyCheckResult.Consistent;
        }

        /// <summary>
        /// Verifies the setup file, then runs the install sequence: request, close the catalogue,
        /// start the setup on a background worker. The sequence ends in
        /// ExternalSetupThread_RunWorkerCompleted.
        /// </summary>
        private void PerformUpdate()
        {
            switch (IsSetupFileConsistent())
            {
                case FileConsistencyCheckResult.InvalidSize:
                    {
                        var error = new ErrorEventArgs(ErrorType.InvalidSize, "The file size is invalid.", System.IO.Path.Combine(m_CatalogueUpdatePath, m_DownloadFileInfo.FileName));
                        InvokeError(error);
                        InvokeAborted(new AbortEventArgs(AbortReason.Error, error.Message, error));
                    }
                    break;

                case FileConsistencyCheckResult.InvalidChecksum:
                    {
                        var error = new ErrorEventArgs(ErrorType.InvalidChecksum, "The file checksum is invalid.", System.IO.Path.Combine(m_CatalogueUpdatePath, m_DownloadFileInfo.FileName));
                        InvokeError(error);
                        InvokeAborted(new AbortEventArgs(AbortReason.Error, error.Message, error));
                    }
                    break;

                default:

                    // CatalogueUpdateRequest handlers can call Cancel to stop before the catalogue
                    // is touched.
                    InvokeCatalogueUpdateRequest(new RequestEventArgs("Ready to install the new catalogue version.", m_DownloadFileInfo));

                    if (m_Cancel)
                    {
                        InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Installation of the new version is aborted.", null));
                        return;
                    }

                    InvokeCatalogueClosing(new CatalogueEventArgs(CatalogueStatus.Closing, "Catalogue will be closed.", m_CatalogueExecutable.Executable + " " + m_CatalogueExecutable.StartParameter));

                    // Lets CatalogueClosing handlers cancel before the process is ended.
                    if (m_Cancel)
                    {
                        InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Installation of the new version is aborted.", null));
                        return;
                    }

                    // Without a known process id, the catalogue is ended by name, taken as the
                    // executable file name without extension (Catalogue.exe gives Catalogue). With
                    // an id, only that process is ended.
                    if (m_CatalogueExecutable.ProcessId == null) Processing.KillProcess(System.IO.Path.GetFileNameWithoutExtension(m_CatalogueExecutable.ExecutableFileName));
                    else Processing.KillProcess(m_CatalogueExecutable.ProcessId.Value);

                    InvokeCatalogueClosed(new CatalogueEventArgs(CatalogueStatus.Closed, "Catalogue is closed.", m_CatalogueExecutable.Executable + " " + m_CatalogueExecutable.StartParameter));

                    InvokeCatalogueSetupStarting(new SetupEventArgs(SetupProgressStatus.Starting, "Starting setup.", m_DownloadFileInfo));

                    // This last checkpoint comes after the catalogue has been ended, so a cancel
                    // here leaves it closed and not restarted.
                    if (m_Cancel)
                    {
                        InvokeAborted(new AbortEventArgs(AbortReason.UserAbort, "Installation of the new version is aborted.", null));
                        return;
                    }

                    // The setup runs on a BackgroundWorker thread. ProgressChanged and
                    // RunWorkerCompleted are raised through the synchronization context current at
                    // RunWorkerAsync, and an exception in DoWork arrives as Error in
                    // RunWorkerCompleted.
                    var setupthread = new System.ComponentModel.BackgroundWorker();
                    setupthread.WorkerSupportsCancellation = false;
                    setupthread.WorkerReportsProgress = true;
                    setupthread.DoWork += ExternalSetupThread_DoWork;
                    setupthread.ProgressChanged += ExternalSetupThread_ProgressChanged;
                    setupthread.RunWorkerCompleted += ExternalSetupThread_RunWorkerCompleted;
                    setupthread.RunWorkerAsync();
                    break;
            }
        }

        /// <summary>
        /// Starts the downloaded setup and stays on the worker thread until it ends. It reports
        /// progress on every pass of the loop, with percentage 1 and the process as user state, so
        /// progress events carry no real percentage.
        /// </summary>
        private void ExternalSetupThread_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var worker = (System.ComponentModel.BackgroundWorker)sender;
            var process = Processing.StartProcess(System.IO.Path.Combine(m_CatalogueUpdatePath, m_DownloadFileInfo.FileName));

            while (Processing.IsProcessRunning(process.Id))
            {
                worker.ReportProgress(1, process);
            }
        }

        /// <summary>
        /// Passes the worker's whole ProgressChangedEventArgs as the payload of the setup event.
        /// </summary>
        private void ExternalSetupThread_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            InvokeCatalogueSetupProgress(new SetupEventArgs(SetupProgressStatus.Progress, "Setup in progress...", e));
        }

        /// <summary>
        /// Completes the run. On success it raises the setup-finished and catalogue events,
        /// restarts the catalogue with its stored start parameter and raises Finished with
        /// UpdateFinished.
        /// </summary>
        private void ExternalSetupThread_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                var error = new ErrorEventArgs(ErrorType.ExternalSetup, e.Error.Message, e);
                InvokeError(error);
                InvokeAborted(new AbortEventArgs(AbortReason.Exception, error.Message, error));
                return;
            }

            InvokeCatalogueSetupFinished(new SetupEventArgs(SetupProgressStatus.Finished, "Setup is finished.", m_DownloadFileInfo));

            InvokeCatalogueStarting(new CatalogueEventArgs(CatalogueStatus.Starting, "Catalogue will be started.", m_CatalogueExecutable.Executable + " " + m_CatalogueExecutable.StartParameter));

            // Restarts the executable that was ended earlier, in a normal window with the stored
            // start parameter.
            Processing.StartProcess(m_CatalogueExecutable.Executable, System.Diagnostics.ProcessWindowStyle.Normal, m_CatalogueExecutable.StartParameter, false);

            InvokeCatalogueStarted(new CatalogueEventArgs(CatalogueStatus.Started, "Catalogue is started.", m_CatalogueExecutable.Executable + " " + m_CatalogueExecutable.StartParameter));

            InvokeFinished(new FinishEventArgs(FinishStatus.UpdateFinished, "The catalogue is updated.", null));
        }

        /// <summary>
        /// Occurs after the update started.
        /// </summary>
        public event EventHandler Starting;
        /// <summary>
        /// Each Invoke method copies the event delegate to a local before the null test, so a
        /// handler removed on another thread between test and call cannot cause a null reference.
        /// Handlers run synchronously on the calling thread.
        /// </summary>
        private void InvokeStarting(EventArgs e)
        {
            var eh = Starting;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs after the update finished.
        /// </summary>
        public event EventHandler<FinishEventArgs> Finished;
        /// <summary>
        /// Raised with UpdateNotNecessary when no information file or no qualifying version is
        /// found, and with UpdateFinished after the restart.
        /// </summary>
        private void InvokeFinished(FinishEventArgs e)
        {
            var eh = Finished;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs if the update aborted.
        /// </summary>
        public event EventHandler<AbortEventArgs> Aborted;
        /// <summary>
        /// Raised after Error for failures, and on its own for the cut-off criterion and user
        /// cancels.
        /// </summary>
        private void InvokeAborted(AbortEventArgs e)
        {
            var eh = Aborted;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs if an error raised.
        /// </summary>
        public event EventHandler<ErrorEventArgs> Error;
        /// <summary>
        /// Every call in this class is followed by Aborted, which carries these arguments as its
        /// payload.
        /// </summary>
        private void InvokeError(ErrorEventArgs e)
        {
            var eh = Error;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs if a catalogue download is requested.
        /// </summary>
        public event EventHandler<RequestEventArgs> DownloadRequest;
        /// <summary>
        /// Handlers may call Cancel to stop before the setup file is fetched.
        /// </summary>
        private void InvokeDownloadRequest(RequestEventArgs e)
        {
            var eh = DownloadRequest;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs if the download progress has changed.
        /// </summary>
        public event EventHandler<DownloadProgressEventArgs> DownloadProgressChanged;
        /// <summary>
        /// Raised from the setup file downloader's progress callback only, not for the information
        /// file.
        /// </summary>
        private void InvokeDownloadProgressChanged(DownloadProgressEventArgs e)
        {
            var eh = DownloadProgressChanged;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs after the download has finished
        /// </summary>
        public event EventHandler<DownloadCompletedEventArgs> DownloadFinished;
        /// <summary>
        /// Raised only after a download without error, before PerformUpdate verifies the file.
        /// </summary>
        private void InvokeDownloadFinished(DownloadCompletedEventArgs e)
        {
            var eh = DownloadFinished;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs if the catalogue update is requested.
        /// </summary>
        public event EventHandler<RequestEventArgs> CatalogueUpdateRequest;
        /// <summary>
        /// Handlers may call Cancel to stop before the catalogue process is ended.
        /// </summary>
        private void InvokeCatalogueUpdateRequest(RequestEventArgs e)
        {
            var eh = CatalogueUpdateRequest;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs before the catalogue is closing.
        /// </summary>
        public event EventHandler<CatalogueEventArgs> CatalogueClosing;
        /// <summary>
        /// A Cancel call from these handlers is checked right after, before the process is ended.
        /// </summary>
        private void InvokeCatalogueClosing(CatalogueEventArgs e)
        {
            var eh = CatalogueClosing;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs after the catalogue is closed.
        /// </summary>
        public event EventHandler<CatalogueEventArgs> CatalogueClosed;
        /// <summary>
        /// Raised after KillProcess returns, with the same executable and parameter text as
        /// CatalogueClosing.
        /// </summary>
        private void InvokeCatalogueClosed(CatalogueEventArgs e)
        {
            var eh = CatalogueClosed;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs before the setup starts.
        /// </summary>
        public event EventHandler<SetupEventArgs> CatalogueSetupStarting;
        /// <summary>
        /// A Cancel call from these handlers comes after the catalogue was ended and prevents the
        /// setup from starting.
        /// </summary>
        private void InvokeCatalogueSetupStarting(SetupEventArgs e)
        {
            var eh = CatalogueSetupStarting;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs after the setup changed its progress.
        /// </summary>
        public event EventHandler<SetupEventArgs> CatalogueSetupProgress;
        /// <summary>
        /// Raised repeatedly while the setup process runs.
        /// </summary>
        private void InvokeCatalogueSetupProgress(SetupEventArgs e)
        {
            var eh = CatalogueSetupProgress;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs after the setup finished.
        /// </summary>
        public event EventHandler<SetupEventArgs> CatalogueSetupFinished;
        /// <summary>
        /// Raised only when the worker completed without error.
        /// </summary>
        private void InvokeCatalogueSetupFinished(SetupEventArgs e)
        {
            var eh = CatalogueSetupFinished;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs before the catalogue starts.
        /// </summary>
        public event EventHandler<CatalogueEventArgs> CatalogueStarting;
        /// <summary>
        /// Raised right before the catalogue executable is started again.
        /// </summary>
        private void InvokeCatalogueStarting(CatalogueEventArgs e)
        {
            var eh = CatalogueStarting;
            if (eh != null)
            {
                eh(this, e);
            }
        }
        /// <summary>
        /// Occurs after the catalogue started.
        /// </summary>
        public event EventHandler<CatalogueEventArgs> CatalogueStarted;
        /// <summary>
        /// Raised after StartProcess returns and before Finished.
        /// </summary>
        private void InvokeCatalogueStarted(CatalogueEventArgs e)
        {
            var eh = CatalogueStarted;
            if (eh != null)
            {
                eh(this, e);
            }
        }
    }
}

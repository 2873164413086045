/*
 * Declares the enumerations for setup progress, file check results, error kinds, catalogue state,
 * how an update ended, why it was aborted and what kind of file it carries; they hold values only,
 * with no logic.
 */
using System;

namespace Landeno.Catalogues.Update
{
    public enum SetupProgressStatus
    {
        /// <summary>
        /// Unknown is member zero here and in every enum below except FileConsistencyCheckResult,
        /// so an unset field of these types reads as Unknown.
        /// </summary>
        Unknown,
        Starting,
        Progress,
        Finished
    }

    public enum FileConsistencyCheckResult
    {
        /// <summary>
        /// Consistent is member zero, so an unset field of this type reads as Consistent rather
        /// than as a failure.
        /// </summary>
        Consistent,
        Invalid,
        InvalidSize,
        InvalidChecksum
    }

    public enum ErrorType
    {
        Unknown,
        Exception,
        ConnectingUrl,
        Download,
        InvalidSize,
        InvalidChecksum,
        ExternalSetup,
        Update
    }

    public enum CatalogueStatus
    {
        Unknown,
        Starting,
        Started,
        Closing,
        Closed,
        ClosingDialux
    }

    public enum FinishStatus
    {
        Unknown,
        UpdateAborted,
        UpdateNotNecessary,
        UpdateFinished
    }

    public enum AbortReason
    {
        Unknown,
        Error,
        Exception,
        UpdateCriterion,
        UserAbort
    }

    [Serializable]
    public enum CatalogueDatabaseUpdateFileType
    {
        Unknown,
        Database,
        File,
        Executable
    }
}

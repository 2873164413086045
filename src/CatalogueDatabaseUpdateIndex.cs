using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Landeno;
using Landeno.IO;
using Landeno.Security.Cryptography;
using Landeno.Dialux;

namespace Landeno.Catalogues.Update
{
    /// <summary>
    /// Class for building a catalogue database update index file
    /// </summary>
    [Serializable()]
    public class CatalogueDatabaseUpdateIndex
    {
        private Dictionary<string, object> m_DatabaseUpdates = new Dictionary<string, object>();
        /// <summary>
        /// CatalogueDatabaseUpdateIndex constructor.
        /// </summary>
        public CatalogueDatabaseUpdateIndex()
        {
        }
        /// <summary>
        /// CatalogueDatabaseUpdateIndex constructor.
        /// </summary>
        /// <param name="databaseUpdates">Dictionary with timestamps and a corresponding list of update file informations</param>
        public CatalogueDatabaseUpdateIndex(Dictionary<string, object> databaseUpdates)
        {
            m_DatabaseUpdates = databaseUpdates;
        }
        
        /// <summary>
        /// Dictionary with timestamps and a corresponding list of catalogue database update file informations.
        /// </summary>
        public Dictionary<string, object> DatabaseUpdates
        {
            get { return m_DatabaseUpdates; }
            set { m_DatabaseUpdates = value; }
        }
        /// <summary>
        /// Split dictionary key information (timestamp and catalogue version)
        /// </summary>
        public string[] SplitDictionaryKeyInformation(string dictionaryKey)
        {
            // Null or empty keys yield an empty array rather than null.
            string[] splitResult = new string[0];
            if (string.IsNullOrEmpty(dictionaryKey))
                return splitResult;
            splitResult = dictionaryKey.Split(' ');

            return splitResult;
        }
        /// <summary>
        /// Get last update information above timestamp
        /// </summary>
        public object RelevantUpdates(string catalogueVersion, long databaseTimestamp)
        {
            // An empty version or a negative timestamp gives null instead of an exception.
            if (string.IsNullOrEmpty(catalogueVersion) || databaseTimestamp < 0)
            {
                return null;
            }

            if (m_DatabaseUpdates.Count == 0)
            {
                return null;
            }
            
            // get catalogue version to increase update performance 
            int catalogueAllowedVersion = FileUtilities.VersionToInts(catalogueVersion)[0];
            
            Dictionary<long, object> timestampedUpdates = new Dictionary<long, object>();
            long highestTimestamp = 0;
            long timestampFromDictionaryKey;
            string versionFromDictionaryKey;
            // get updates depending on catalogue version and database timestamp
            foreach (var entry in m_DatabaseUpdates)
            {
                // get timestamp, when update file was updated
                timestampFromDictionaryKey = long.Parse(SplitDictionaryKeyInformation(entry.Key)[0]);
                // get (allowed) catalogue version for update files
                versionFromDictionaryKey = SplitDictionaryKeyInformation(entry.Key)[1];
                if (FileUtilities.VersionToInts(versionFromDictionaryKey)[0] == catalogueAllowedVersion &&
                    timestampFromDictionaryKey > databaseTimestamp)
                {
                    // Two keys with the same timestamp and matching version leave only the one
                    // enumerated last.
                    timestampedUpdates[timestampFromDictionaryKey] = entry.Value;
                    if (timestampFromDictionaryKey > highestTimestamp)
                    {
                        highestTimestamp = timestampFromDictionaryKey;
                    }
                }
            }

            // Only the value of the newest matching timestamp is returned. Starting
            // highestTimestamp at 0 is enough because every match exceeds databaseTimestamp, which
            // is at least 0.
            return (timestampedUpdates.Count > 0 ? timestampedUpdates[highestTimestamp] : null);
        }
    }
}

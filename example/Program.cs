/*
 * Runs a catalogue update through the library's update managers, or publishes update files with a
 * descriptor for the update server. Command dispatches on the first argument. The two update
 * commands build a manager and hand it to Run, which attaches a printing handler to each public
 * event by reflection and blocks until Finished or Aborted fires. The publish commands copy files
 * with Publish, take size and MD5 checksum from the copy, and write a binary-serialized index or
 * release descriptor with Serialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Landeno.Catalogues.Update;
using Landeno.Security.Cryptography;

namespace Landeno.Catalogues.Update.Example
{
    /// <summary>
    /// Runs a catalogue database or program update as a catalogue application would, and publishes updates for the update web server.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                // Without the library beside it, a copy of this program (the catalogue or setup of the README) ends here.
                Console.Error.WriteLine("usage: database <indexUrl> <catalogueExecutable> <updateFolder> <databaseFile> <databaseTimestamp>"
                    + " | program <releaseUrl> <catalogueExecutable> <updateFolder>"
                    + " | publish-database <serverFolder> <baseUrl> <catalogueVersion> <timestamp> <type>:<file>..."
                    + " | publish-program <serverFolder> <baseUrl> <version> <setupFile>");
                // Exit code 2 marks a usage error; unknown commands reach it too through the
                // default case.
                return 2;
            }
            return Command(args);
        }

        private static int Command(string[] args)
        {
            switch (args[0])
            {
                case "database":
                    // The three paths are made absolute against the current directory, and args[5]
                    // must parse as a long timestamp.
                    return Run(new StandardCatalogueDatabaseUpdateManager(args[1], new CatalogueExecutableInformation(Path.GetFullPath(args[2]), ""),
                        Path.GetFullPath(args[3]), Path.GetFullPath(args[4]), long.Parse(args[5])));
                case "program":
                    return Run(new StandardCatalogueUpdateManager(args[1], new CatalogueExecutableInformation(Path.GetFullPath(args[2]), ""), Path.GetFullPath(args[3])));
                case "publish-database":
                    CatalogueDatabaseUpdateInformation update = new CatalogueDatabaseUpdateInformation();
                    // File specs begin at args[5], each written as type:file.
                    for (int i = 5; i < args.Length; i++)
                    {
                        // Splitting into at most two parts keeps later colons in the path:
                        // "Full:C:\x.db" gives type "Full" and file "C:\x.db".
                        string[] typeAndFile = args[i].Split(new[] { ':' }, 2);
                        string fileName = Publish(args[1], typeAndFile[1]);
                        // Size and checksum come from the published copy, and the download URL is
                        // the base URL plus "/" and the file name.
                        update.UpdateFiles.Add(new CatalogueDatabaseUpdateFileInformation
                        {
                            UpdateFileType = (CatalogueDatabaseUpdateFileType)Enum.Parse(typeof(CatalogueDatabaseUpdateFileType), typeAndFile[0]),
                            DownloadUrl = args[2] + "/" + Path.GetFileName(fileName),
                            OriginFileName = Path.GetFileName(fileName),
                            OriginFileSize = new FileInfo(fileName).Length,
                            OriginFileChecksum = MD5Hash.ComputeFileHash(fileName)
                        });
                    }
                    // The index holds one entry keyed by timestamp, a space, then catalogue
                    // version (timestamp 5 and version 1.0 give "5 1.0"); each run replaces
                    // index.dat.
                    Serialize(Path.Combine(args[1], "index.dat"), new CatalogueDatabaseUpdateIndex(new Dictionary<string, object> { { args[4] + " " + args[3], update } }));
                    return 0;
                case "publish-program":
                    string setupFileName = Publish(args[1], args[4]);
                    Serialize(Path.Combine(args[1], "release.dat"), new CatalogueUpdateReleaseInformation
                    {
                        Url = args[2],
                        Version = args[3],
                        FileName = Path.GetFileName(setupFileName),
                        FileSize = new FileInfo(setupFileName).Length,
                        FileChecksum = MD5Hash.ComputeFileHash(setupFileName)
                    });
                    return 0;
                default:
                    return Main(new string[0]);
            }
        }

        /// <summary>
        /// Prints every event of the update manager, starts the update and waits for Finished (0) or Aborted (1).
        /// </summary>
        private static int Run(object manager)
        {
            // Stays -1 unless Finished or Aborted fires.
            int exitCode = -1;
            ManualResetEvent done = new ManualResetEvent(false);
            foreach (EventInfo info in manager.GetType().GetEvents())
            {
                // Copied per iteration so each closure prints its own event name.
                string name = info.Name;
                EventHandler<EventArgs> print = delegate (object sender, EventArgs e)
                {
                    PropertyInfo message = e.GetType().GetProperty("Message");
                    ErrorEventArgs error = e as ErrorEventArgs;
                    // Prints the event name, the error Type for ErrorEventArgs, and any Message
                    // property value.
                    Console.WriteLine(name + (error != null ? " " + error.Type : "") + (message != null ? ": " + message.GetValue(e) : ""));
                    if (name == "Finished" || name == "Aborted")
                    {
                        exitCode = name == "Finished" ? 0 : 1;
                        done.Set();
                    }
                };
                // Binding the closure's method to each event's own handler type lets one handler
                // serve events with different argument types.
                info.AddEventHandler(manager, Delegate.CreateDelegate(info.EventHandlerType, print.Target, print.Method));
            }
            // StartUpdate runs only after every handler is attached, so early events are printed
            // too.
            manager.GetType().GetMethod("StartUpdate").Invoke(manager, null);
            // Waits without a timeout until Finished or Aborted sets the event.
            done.WaitOne();
            return exitCode;
        }

        private static string Publish(string serverFolder, string fileName)
        {
            Directory.CreateDirectory(serverFolder);
            string publishedFileName = Path.Combine(serverFolder, Path.GetFileName(fileName));
            // An existing file of the same name in the server folder is overwritten.
            File.Copy(fileName, publishedFileName, true);
            return publishedFileName;
        }

        private static void Serialize(string fileName, object graph)
        {
            // File.Create truncates any existing descriptor before the graph is written.
            using (FileStream stream = File.Create(fileName))
            {
                new BinaryFormatter().Serialize(stream, graph);
            }
        }
    }
}

/*
 * Support code for the update tests. It provides a loopback HTTP server that serves files from its
 * own temp folder and counts requests by name, MD5 checksums and BinaryFormatter serialization for
 * release data, and unique temp folders. It also compiles small executables at run time, and each
 * start of one appends a line to a log beside the executable. EventLog uses reflection to
 * subscribe to every event of a manager, records the events in order, and releases Wait when
 * Finished or Aborted arrives. Tests build and start programs, publish data on the server, then
 * read back run logs and events.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Threading;
using Microsoft.CSharp;
using Xunit;

namespace Landeno.Catalogues.Update.Tests
{
    /// <summary>
    /// The update web server: a small HttpListener on 127.0.0.1 that serves the files of a temporary folder.
    /// </summary>
    public sealed class UpdateServer : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();

        public UpdateServer()
        {
            // A TcpListener on port 0 is given a free port by the system; it is stopped again so
            // that HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            m_Listener.Prefixes.Add(Url);
            m_Listener.Start();
            // A background thread does not keep the test process alive after the tests end.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Folder { get; } = Temp.Folder();
        public string Url { get; }
        /// <summary>
        /// Keys are request paths without the leading slash, and missing files are counted too;
        /// tests check that a key is absent to prove a file was never fetched.
        /// </summary>
        public ConcurrentDictionary<string, int> Hits { get; } = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// Overwrites any file of the same name and returns its URL, for example Url followed by
        /// release.dat.
        /// </summary>
        public string Put(string name, byte[] data)
        {
            File.WriteAllBytes(Path.Combine(Folder, name), data);
            return Url + name;
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, and that ends the loop.
                try { context = m_Listener.GetContext(); }
                catch { return; }
                // An exception while answering one request is swallowed, so the loop keeps serving
                // later requests.
                try
                {
                    string name = context.Request.Url.AbsolutePath.TrimStart('/');
                    Hits.AddOrUpdate(name, 1, (key, count) => count + 1);
                    string path = Path.Combine(Folder, name);
                    // A missing file gets 404; the root path, whose name is empty, gets an empty
                    // response with the default 200 status.
                    if (name.Length > 0 && !File.Exists(path))
                        context.Response.StatusCode = 404;
                    else if (name.Length > 0)
                    {
                        byte[] data = File.ReadAllBytes(path);
                        context.Response.ContentLength64 = data.Length;
                        context.Response.OutputStream.Write(data, 0, data.Length);
                    }
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        public void Dispose()
        {
            m_Listener.Close();
        }
    }

    public static class UpdateData
    {
        /// <summary>
        /// BitConverter yields pairs joined by dashes; removing them leaves 32 upper-case hex
        /// digits.
        /// </summary>
        public static string Checksum(byte[] data)
        {
            return BitConverter.ToString(MD5.Create().ComputeHash(data)).Replace("-", "");
        }

        public static byte[] Serialize(object graph)
        {
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, graph);
            return stream.ToArray();
        }
    }

    public static class Temp
    {
        public static string Folder()
        {
            // A GUID in N format, 32 hex digits with no dashes, makes each folder name unique.
            string folder = Path.Combine(Path.GetTempPath(), "landeno-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>
    /// Small managed programs with a version, built for a test; each appends its process id and arguments to "its file name.log".
    /// </summary>
    public static class Programs
    {
        public const string Sleep = "Thread.Sleep(30000); return 0;";

        /// <summary>
        /// Compiled bytes are cached under version plus body, so identical programs are compiled
        /// only once per test process; the lock guards against concurrent Build calls.
        /// </summary>
        private static readonly Dictionary<string, byte[]> s_Built = new Dictionary<string, byte[]>();

        public static string Build(string fileName, string version, string body)
        {
            lock (s_Built)
            {
                byte[] built;
                if (!s_Built.TryGetValue(version + body, out built))
                    s_Built[version + body] = built = Compile(version, body);
                File.WriteAllBytes(fileName, built);
            }
            return fileName;
        }

        private static byte[] Compile(string version, string body)
        {
            // Each compile gets a fresh temp folder, so two compiles never share an output file.
            string fileName = Path.Combine(Temp.Folder(), "program.exe");
            // The generated Main appends its process id and arguments to the entry assembly's
            // location plus .log, then runs body, which must return an int.
            string source = "using System; using System.IO; using System.Threading;"
                + "[assembly: System.Reflection.AssemblyVersion(\"" + version + "\")]"
                + "[assembly: System.Reflection.AssemblyFileVersion(\"" + version + "\")]"
                + "class P { static int Main(string[] a) { File.AppendAllText(System.Reflection.Assembly.GetEntryAssembly().Location + \".log\","
                + " System.Diagnostics.Process.GetCurrentProcess().Id + \" \" + string.Join(\" \", a) + \"\\n\"); " + body + " } }";
            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll" }, fileName) { GenerateExecutable = true };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            // Compiler errors fail the calling test and show the compiler's messages.
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>()));
            return File.ReadAllBytes(fileName);
        }

        /// <summary>
        /// The runs of the program as logged: process id, then its arguments.
        /// </summary>
        public static string[] Runs(string fileName, int atLeast)
        {
            string log = fileName + ".log";
            // Polls every 100 ms, at most 100 times, or about ten seconds, until the log has
            // atLeast lines; a missing log counts as zero lines.
            for (int i = 0; i < 100 && (File.Exists(log) ? File.ReadAllLines(log).Length : 0) < atLeast; i++)
                Thread.Sleep(100);
            // Returns what is there even if there are fewer than atLeast lines; callers assert on
            // the count.
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        public static Process Start(string fileName)
        {
            Process process = Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = false });
            // Waits until the log has at least one line, so the process id is usually logged
            // before the test goes on.
            Runs(fileName, 1);
            return process;
        }

        public static void KillAll(string fileName)
        {
            foreach (string run in Runs(fileName, 0))
            {
                // Each line begins with a process id; processes that have already exited throw and
                // are skipped.
                try { Process.GetProcessById(int.Parse(run.Split(' ')[0])).Kill(); }
                catch (Exception) { }
            }
        }
    }

    /// <summary>
    /// Records every event of an update manager in its order, until Finished or Aborted.
    /// </summary>
    public sealed class EventLog
    {
        private readonly List<KeyValuePair<string, EventArgs>> m_Events = new List<KeyValuePair<string, EventArgs>>();
        private readonly ManualResetEvent m_Done = new ManualResetEvent(false);

        public EventLog(object manager)
        {
            foreach (EventInfo info in manager.GetType().GetEvents())
            {
                // A plain EventHandler maps to EventArgs; any other handler type is taken to be
                // generic, with its args type as the first type argument.
                Type argsType = info.EventHandlerType == typeof(EventHandler) ? typeof(EventArgs) : info.EventHandlerType.GetGenericArguments()[0];
                // Closing Handle over that args type gives a method whose signature fits the
                // event's delegate.
                MethodInfo handler = typeof(Listener).GetMethod("Handle").MakeGenericMethod(argsType);
                // One Listener for each event carries that event's name into Record.
                info.AddEventHandler(manager, Delegate.CreateDelegate(info.EventHandlerType, new Listener(this, info.Name), handler));
            }
        }

        public void Wait()
        {
            // The failure message lists the events seen so far.
            Assert.True(m_Done.WaitOne(60000), "no Finished or Aborted: " + string.Join(", ", Names()));
        }

        public List<string> Names(bool withProgress = false)
        {
            // Any name containing Progress is dropped unless withProgress is true.
            lock (m_Events)
                return m_Events.Select(e => e.Key).Where(name => withProgress || !name.Contains("Progress")).ToList();
        }

        public T Last<T>(string name) where T : EventArgs
        {
            lock (m_Events)
                return (T)m_Events.Last(e => e.Key == name).Value;
        }

        private void Record(string name, EventArgs args)
        {
            // The lock is held because the test thread reads the list while events may still be
            // recorded.
            lock (m_Events)
                m_Events.Add(new KeyValuePair<string, EventArgs>(name, args));
            // The signal is set only after the event is added, so Names called after Wait includes
            // the final event.
            if (name == "Finished" || name == "Aborted")
                m_Done.Set();
        }

        private sealed class Listener
        {
            private readonly EventLog m_Log;
            private readonly string m_Name;

            public Listener(EventLog log, string name)
            {
                m_Log = log;
                m_Name = name;
            }

            public void Handle<T>(object sender, T args) where T : EventArgs
            {
                m_Log.Record(m_Name, args);
            }
        }
    }
}

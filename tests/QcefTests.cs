/*
 * Drives the common page API of QcefApi end to end: each test writes a page file whose lines are
 * requests of the form namespace, API name and JSON, opens it as a dialog, and checks the answers
 * printed on standard output or the JSON the dialog closed with. All dialog work goes through one
 * static STA thread fed by a queue, started once by the first test instance. Standard output is
 * redirected at the file-descriptor level so that output written outside managed code is captured
 * too. A timer accepts any dialog a request opens while answerDialogs is on, and the REST, cookie,
 * download and upload tests call QcefApi directly against a local HttpListener.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Alrarix.Qcef;
using Xunit;

namespace Alrarix.Tests
{
    /// <summary>
    /// The common page API, run as the host runs it: pages of requests played by the browser
    /// stand-in, whose answers it prints on standard output.
    /// </summary>
    [Collection("Qcef")]
    public class QcefTests : IDisposable
    {
        // QCEF's timer and windows belong to the thread that made them, so all of it runs on one.
        private static BlockingCollection<Action> work;
        /// <summary>
        /// Read by the timer on the UI thread and written by test threads, hence volatile; only
        /// tests that expect message boxes or file dialogs set it, and Dispose clears it.
        /// </summary>
        private static volatile bool answerDialogs;

        private static void StartUiThread()
        {
            // The queue is static and created once, so every later test instance posts to the same
            // thread and the same initialised QCEF.
            work = new BlockingCollection<Action>();
            // The loop never ends on its own; the thread is a background thread, so it does not
            // keep the test process alive.
            Thread ui = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // InitCEF and RegisterCommonApiHandler run on the queue thread so that everything QCEF
            // creates belongs to it; the lambda returns 0 only to fit OnUiThread's Func signature.
            OnUiThread(() =>
            {
                QcefApi.GetInstance().InitCEF("", HostApplications.HOST_APPLICATION_QCEF_NET_CLIENT);
                QcefApi.GetInstance().RegisterCommonApiHandler(HostApplications.HOST_APPLICATION_QCEF_NET_CLIENT);
                // Stands in for the user: accepts the message boxes and file dialogs that requests open.
                System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 300 };
                // Every 300 ms, while answerDialogs is set, presses the accept button of each open
                // form except the browser window itself, so the dialog hosting the page is never
                // closed this way.
                user.Tick += (sender, e) =>
                {
                    // The forms are copied to an array first because clicking a button can close a
                    // form and change Application.OpenForms while it is being walked.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                        if (answerDialogs && form.GetType().Name != "BrowserWindow" && form.AcceptButton != null)
                            form.AcceptButton.PerformClick();
                };
                user.Start();
                return 0;
            });
        }

        /// <summary>
        /// Runs the call on the UI thread and blocks the caller until it finishes, handing back its
        /// result or rethrowing its exception on the calling thread.
        /// </summary>
        private static T OnUiThread<T>(Func<T> call)
        {
            T result = default(T);
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try { result = call(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            // A dialog that never closes fails the test after 60 seconds instead of hanging the
            // run.
            Assert.True(done.Wait(60000), "the UI thread did not finish");
            if (error != null)
                throw error;
            return result;
        }

        /// <summary>
        /// libc descriptor calls used by CaptureOutput to point descriptor 1, standard output,
        /// somewhere else and back.
        /// </summary>
        [DllImport("libc")] private static extern int dup(int fd);
        [DllImport("libc")] private static extern int dup2(int fd, int fd2);
        [DllImport("libc")] private static extern int close(int fd);

        /// <summary>Runs the call with standard output, where the stand-in prints, going to a file.</summary>
        private static string CaptureOutput(Action call)
        {
            // FileShare.ReadWrite lets the file be written through descriptor 1 while this stream
            // still holds it open.
            string file = Path.GetTempFileName();
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                // Flushing first keeps text already buffered by Console.Out out of the captured
                // file.
                Console.Out.Flush();
                int saved = dup(1);
                // dup2 makes descriptor 1 refer to the temp file; the stream's handle is used as a
                // file descriptor here.
                dup2((int)stream.SafeFileHandle.DangerousGetHandle(), 1);
                try { call(); }
                finally
                {
                    // Flushes again before restoring, so managed output written during the call
                    // lands in the file and not on the real standard output.
                    Console.Out.Flush();
                    dup2(saved, 1);
                    close(saved);
                }
            }
            // Read only after the stream is disposed and descriptor 1 restored, so all writes are
            // in the file.
            string output = File.ReadAllText(file);
            File.Delete(file);
            return output;
        }

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty folder under
        /// the temp path.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "qceftest_" + Guid.NewGuid().ToString("N"));

        public QcefTests()
        {
            // Only the first instance starts the UI thread; later ones reuse it.
            if (work == null)
                StartUiThread();
            Directory.CreateDirectory(root);
        }

        /// <summary>
        /// Clears answerDialogs so the timer stops pressing buttons in later tests, then deletes
        /// the test's folder with everything in it.
        /// </summary>
        public void Dispose()
        {
            answerDialogs = false;
            Directory.Delete(root, true);
        }

        private string WritePage(string name, params string[] requests)
        {
            string page = Path.Combine(root, name);
            // Each request becomes one line of the page file.
            File.WriteAllLines(page, requests);
            return page;
        }

        /// <summary>Opens a dialog on a page that makes the requests, then closes with {"done":1}.</summary>
        private string RunPage(params string[] requests)
        {
            // A closing request is appended so the dialog always ends; the assertion on its JSON
            // shows every earlier line ran and the dialog closed through the page.
            string page = WritePage("page.txt", requests.Concat(new[] { "alrarix.qcef.net JSCloseDialog {\"done\":1}" }).ToArray());
            string response = null;
            // The capture wraps the blocking UI-thread call, so everything printed while the
            // dialog runs is collected.
            string output = CaptureOutput(() => response = OnUiThread(() => Utilities.OpenDialog(page, "Test", 300, 200, true, true)));
            Assert.Equal("{\"done\":1}", response);
            return output;
        }

        [Fact]
        public void ReadDirAnswersTheFolderEntries()
        {
            File.WriteAllText(Path.Combine(root, "a.txt"), "a");
            string output = RunPage("alrarix.qcef.net JSReadDir {\"path\":\"" + root + "\"}");
            // The answer is printed as the API name, an arrow and its JSON; the full path of a.txt
            // shows the entries are listed with their folder.
            Assert.Contains("JSReadDir -> {\"files\":[", output);
            Assert.Contains("\"" + Path.Combine(root, "a.txt") + "\"", output);
        }

        [Fact]
        public void UnZipFileUnpacksIntoANewFolderOnly()
        {
            string zip = Path.Combine(root, "in.zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(archive.CreateEntry("docs/readme.txt").Open()))
                writer.Write("unpacked");
            string target = Path.Combine(root, "out");
            // The namespace here carries a prefix ahead of the plain one, and the request is still
            // handled.
            RunPage("alrarix.app.qcef.net.client/alrarix.qcef.net JSUnZipFile {\"zipFile\":\"" + zip + "\",\"zipFolder\":\"" + target + "\"}");
            Assert.Equal("unpacked", File.ReadAllText(Path.Combine(target, "docs", "readme.txt")));

            // A folder that exists already is left as it is.
            File.Delete(Path.Combine(target, "docs", "readme.txt"));
            // The second unzip targets the same, now existing, folder; since the deleted file does
            // not come back, nothing is unpacked into it.
            RunPage("alrarix.qcef.net JSUnZipFile {\"zipFile\":\"" + zip + "\",\"zipFolder\":\"" + target + "\"}");
            Assert.False(File.Exists(Path.Combine(target, "docs", "readme.txt")));
        }

        [Fact]
        public void OpenDialogAnswersWhatTheNestedPageClosedWith()
        {
            string nested = WritePage("nested.txt", "alrarix.qcef.net JSCloseDialog {\"from\":\"nested\"}");
            // Width and height are sent as JSON strings; the outer page prints the nested dialog's
            // closing JSON as the answer to JSOpenDialog.
            string output = RunPage("alrarix.qcef.net JSOpenDialog {\"url\":\"" + nested + "\",\"windowName\":\"Nested\",\"width\":\"300\",\"height\":\"200\"}");
            Assert.Contains("JSOpenDialog -> {\"from\":\"nested\"}", output);
        }

        [Fact]
        public void CloseDialogEndsTheDialogWithItsJson()
        {
            string page = WritePage("close.txt", "alrarix.qcef.net JSCloseDialog {\"btn\":\"OK\"}", "alrarix.qcef.net JSReadDir {\"path\":\"" + root + "\"}");
            // The close request is the first line, so the JSON returned is its, and the ReadDir
            // line after it must never run.
            string output = CaptureOutput(() => Assert.Equal("{\"btn\":\"OK\"}", OnUiThread(() => Utilities.OpenDialog(page, "Test", 300, 200, true, true))));
            // The closed dialog's page makes no more requests.
            Assert.DoesNotContain("JSReadDir ->", output);
        }

        [Fact]
        public void OnCloseHandlerKeepsTheDialogOpenUntilItAccepts()
        {
            string page = WritePage("confirm.txt", "alrarix.qcef.net JSCloseDialog {\"answer\":\"no\"}", "alrarix.qcef.net JSCloseDialog {\"answer\":\"yes\"}");
            int asked = 0;
            // The handler gets each closing JSON and returns whether to close: the first "no" is
            // refused and the dialog goes on to the next line, the second "yes" is accepted, so it
            // is asked exactly twice.
            string response = OnUiThread(() => Utilities.OpenDialog(page, "Test", 300, 200, true, true, 0,
                result => { asked++; return result.Contains("yes"); }));
            Assert.Equal("{\"answer\":\"yes\"}", response);
            Assert.Equal(2, asked);
        }

        [Fact]
        public void AlertAndConfirmAnswerTheButtonPressed()
        {
            // The timer presses each box's accept button, which is why both requests answer OK.
            answerDialogs = true;
            string output = RunPage("alrarix.qcef.net JSAlert {\"title\":\"Note\",\"description\":\"Hello\",\"alertType\":\"1\"}",
                                    "alrarix.qcef.net JSConfirm {\"title\":\"Sure?\",\"description\":\"Go on\"}");
            Assert.Contains("JSAlert -> OK", output);
            Assert.Contains("JSConfirm -> OK", output);
        }

        [Fact]
        public void PickFolderAndPutFileAnswerTheChosenPaths()
        {
            answerDialogs = true;
            string output = RunPage("alrarix.qcef.net JSPickFolder {\"title\":\"Pick\",\"defaultFolder\":\"" + root + "\"}",
                                    "alrarix.qcef.net JSPutFile {\"title\":\"Save\",\"defaultFolder\":\"" + root + "\",\"fileName\":\"book.txt\"}");
            // The trailing newline checks that the answer ends at the path, so nothing is appended
            // to it.
            Assert.Contains("JSPickFolder -> " + root + "\n", output);
            Assert.Contains("JSPutFile -> " + Path.Combine(root, "book.txt") + "\n", output);
        }

        [Fact]
        public void UnknownApiAndNamespaceAreAnswered()
        {
            // Covers both failure paths: an API name unknown in a known namespace, and a namespace
            // with no handler at all.
            string output = RunPage("alrarix.qcef.net JSNoSuchApi {}", "other.namespace JSReadDir {}");
            Assert.Contains("JSNoSuchApi -> API Handler not found", output);
            Assert.Contains("JSReadDir -> no handler for other.namespace", output);
        }

        /// <summary>A server on 127.0.0.1 that echoes what it gets and sets a cookie.</summary>
        private static string Serve(Func<HttpListenerContext, bool> handle, out HttpListener listener)
        {
            // Binding a TcpListener to port 0 lets the system choose a free port, which is freed
            // again for HttpListener to take.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://127.0.0.1:" + port + "/";
            HttpListener server = new HttpListener();
            server.Prefixes.Add(prefix);
            server.Start();
            // Serves one request at a time until the listener is closed; the handler returning
            // false makes a 404, and every response is closed after handling.
            new Thread(() =>
            {
                // Closing the listener makes GetContext throw, which ends the loop; the exception
                // is swallowed so the thread ends quietly.
                try
                {
                    while (server.IsListening)
                    {
                        HttpListenerContext context = server.GetContext();
                        if (!handle(context))
                            context.Response.StatusCode = 404;
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            // The listener is handed back so the test can close it in its finally block and stop
            // the serving thread.
            listener = server;
            return prefix;
        }

        private static void Reply(HttpListenerContext context, string text)
        {
            // The response is closed by Serve after this returns, which ends the body.
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        [Fact]
        public void RestRequestsSendHeadersAndBodyAndKeepCookies()
        {
            HttpListener server;
            string url = Serve(context =>
            {
                if (context.Request.Url.AbsolutePath != "/echo")
                    return false;
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.AppendHeader("Set-Cookie", "session=abc123; Path=/");
                // A missing header or cookie concatenates as empty, so the first echo ends in an
                // empty cookie field.
                Reply(context, context.Request.HttpMethod + "|" + context.Request.Headers["X-Test"] + "|" + body + "|" + context.Request.Headers["Cookie"]);
                return true;
            }, out server);
            try
            {
                QcefApi qcef = QcefApi.GetInstance();
                // Request headers are passed as one string with lines split by CRLF; the first
                // request carries no cookie yet.
                Assert.Equal("POST|one|hello|", qcef.ExecuteRestRequest(url + "echo", "POST", "X-Test: one\r\nAccept: text/plain", "hello"));
                Assert.Equal("abc123", qcef.GetCookie("session"));
                // The GET sends the cookie set by the POST's response, so the cookie store
                // persists between calls.
                Assert.Equal("GET|||session=abc123", qcef.ExecuteRestRequest(url + "echo", "GET", "", ""));
                qcef.DeleteCookie("session");
                // After DeleteCookie, GetCookie answers an empty string.
                Assert.Equal("", qcef.GetCookie("session"));
            }
            finally
            {
                server.Close();
            }
        }

        [Fact]
        public void DownloadWritesTheFileAndUploadSendsIt()
        {
            HttpListener server;
            string received = null;
            string url = Serve(context =>
            {
                if (context.Request.Url.AbsolutePath == "/file.bin")
                    Reply(context, "downloaded " + context.Request.Headers["Authorization"]);
                else if (context.Request.Url.AbsolutePath == "/upload")
                    received = context.Request.HttpMethod + " " + new StreamReader(context.Request.InputStream).ReadToEnd();
                else
                    return false;
                return true;
            }, out server);
            try
            {
                QcefApi qcef = QcefApi.GetInstance();
                string target = Path.Combine(root, "file.bin");
                // A successful download answers the target path and writes the server's body
                // there, including the Authorization header it echoed.
                Assert.Equal(target, qcef.DownloadFile(url + "file.bin", "Authorization: Bearer t", target));
                Assert.Equal("downloaded Bearer t", File.ReadAllText(target));
                // A 404 answers an empty string and leaves no file behind.
                Assert.Equal("", qcef.DownloadFile(url + "missing", "", Path.Combine(root, "missing.bin")));
                Assert.False(File.Exists(Path.Combine(root, "missing.bin")));

                // The upload sends the file just downloaded as the PUT body; the test pins 1 as
                // the result here and 4 when the server answers 404.
                Assert.Equal(1, qcef.UploadFile(target, url + "upload", "PUT", ""));
                Assert.Equal("PUT downloaded Bearer t", received);
                Assert.Equal(4, qcef.UploadFile(target, url + "nowhere", "POST", ""));
            }
            finally
            {
                server.Close();
            }
        }
    }
}

// Stand-in for the online accounts-payable service ("FENLERIO"), which is a server that cannot be
// had here. A small working replacement on 127.0.0.1: the SOAP dispatcher (Soap.cs), the JSON
// service (Json.cs) and the log upload (Upload.cs). It answers from, and writes to, the JSON
// files of its data folder (Store.cs).
// Usage: mono ServiceReplacement.exe <port> <dataFolder>
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ServiceReplacement
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: ServiceReplacement.exe <port> <dataFolder>");
                Environment.Exit(2);
            }
            Service service = new Service(int.Parse(args[0]), args[1]);
            service.Start();
            Console.WriteLine("ServiceReplacement listening on " + service.BaseUrl + " with data folder " + service.Store.Folder);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// The HTTP listener and the dispatch by path; the handlers live in the other files of this
    /// partial class. Requests are handled one at a time on the listener thread.
    /// </summary>
    public partial class Service
    {
        public const string DispatcherPath = "/ws/QuickBookDispatcher";
        public const string JsonServicePath = "/ws/QuickBooksService";
        public const string LogUploadPath = "/api/v2/SyncLogReceive.json";

        private readonly HttpListener listener = new HttpListener();
        private Thread thread;

        /// <summary>Port 0 picks a free port; Port then tells which.</summary>
        public Service(int port, string dataFolder)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            Store = new Store(dataFolder);
        }

        public int Port { get; private set; }
        public Store Store { get; private set; }

        /// <summary>Address without a trailing slash, as config.xml's DomainAddress wants it.</summary>
        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        public void Start()
        {
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "ServiceReplacement" };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            thread.Join(5000);
        }

        private void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // the listener was stopped
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    try
                    {
                        Reply(context, 500, "text/plain", e.Message);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (path.Equals(DispatcherPath, StringComparison.OrdinalIgnoreCase))
            {
                HandleSoap(context);
            }
            else if (path.Equals(JsonServicePath, StringComparison.OrdinalIgnoreCase))
            {
                HandleJson(context);
            }
            else if (path.Equals(LogUploadPath, StringComparison.OrdinalIgnoreCase))
            {
                HandleUpload(context);
            }
            else
            {
                Reply(context, 404, "text/plain", "Not found: " + path);
            }
        }

        internal static string ReadBody(HttpListenerContext context)
        {
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        internal static void Reply(HttpListenerContext context, int status, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}

// Shared by the stand-ins of outside HTTP servers (the remote config server, the push server): one listener on loopback.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace StandIns
{
    public abstract class LoopbackHttpServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();

        /// <summary>Listens on 127.0.0.1 at the given port, or at a free one when it is 0.</summary>
        protected LoopbackHttpServer(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(Serve);
        }

        public string Url { get; private set; }

        /// <summary>Answers one request: the status code, and the answer's text.</summary>
        protected abstract int Handle(HttpListenerRequest request, string body, out string answer);

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                string answer;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    context.Response.StatusCode = Handle(context.Request, reader.ReadToEnd(), out answer);
                }
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}

// Stand-in of the remote config server: keeps the JSON each PUT sends under its key (the file name of the path,
// without ".json"), and answers a GET with all of them as one object.
using System.IO;
using System.Net;
using System.Text.Json.Nodes;

namespace StandIns
{
    public class ConfigServer : LoopbackHttpServer
    {
        readonly JsonObject _sections = new JsonObject();

        public ConfigServer(int port = 0) : base(port)
        {
        }

        protected override int Handle(HttpListenerRequest request, string body, out string answer)
        {
            lock (_sections)
            {
                if (request.HttpMethod == "PUT")
                {
                    _sections[Path.GetFileNameWithoutExtension(request.Url.AbsolutePath)] = JsonNode.Parse(body);
                    answer = body;
                    return 200;
                }
                answer = _sections.ToJsonString();
                return 200;
            }
        }
    }
}

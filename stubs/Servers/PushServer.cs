// Stand-in of the game's push server: checks the basic credentials it was given and keeps each notification it
// receives, as the JSON text that was posted.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace StandIns
{
    public class PushServer : LoopbackHttpServer
    {
        readonly string _authorization;
        readonly List<string> _notifications = new List<string>();

        public PushServer(string user, string password) : base(0)
        {
            _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
        }

        public List<string> Notifications
        {
            get { lock (_notifications) return new List<string>(_notifications); }
        }

        protected override int Handle(HttpListenerRequest request, string body, out string answer)
        {
            if (request.Headers["Authorization"] != _authorization)
            {
                answer = "{\"error\":\"unauthorized\"}";
                return 401;
            }
            lock (_notifications) _notifications.Add(body);
            answer = "{\"ok\":true}";
            return 200;
        }
    }
}

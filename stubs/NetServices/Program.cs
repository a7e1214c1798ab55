// Test stand-in for the public servers whois.pwhois.net, ris.ripe.net, whois.cymru.com
// (whois, TCP 43) and api.hostip.info (HTTP 80). Run inside rv-client, where
// /etc/netns/rv-client/hosts maps those names to 127.0.1.1 .. 127.0.1.4.
// Prints "ready" once all four listeners are bound, then serves until killed.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace RENSAVIK.Stubs.NetServices
{
    internal static class Program
    {
        private static readonly TimeSpan ReadTimeout = TimeSpan.FromSeconds(10);

        private static async Task Main()
        {
            var servers = new[]
            {
                Serve("127.0.1.1", 43, client => Whois(client, TestNets.PrefixWhois)),
                Serve("127.0.1.2", 43, client => Whois(client, TestNets.RipeWhois)),
                Serve("127.0.1.3", 43, client => Whois(client, TestNets.CymruWhois)),
                Serve("127.0.1.4", 80, Hostip),
            };
            Console.WriteLine("ready");
            await Task.WhenAll(servers);
        }

        /// <summary>Binds at once; the returned task accepts connections and serves each on its own.</summary>
        private static Task Serve(string address, int port, Func<TcpClient, Task> handle)
        {
            var listener = new TcpListener(IPAddress.Parse(address), port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            return Task.Run(async () =>
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(async () =>
                    {
                        using (client)
                        {
                            try
                            {
                                await handle(client);
                            }
                            catch (Exception e)
                            {
                                Console.Error.WriteLine("{0}:{1}: {2}", address, port, e.Message);
                            }
                        }
                    });
                }
            });
        }

        /// <summary>Whois: one query line in, the reply out, then the connection is closed.</summary>
        private static async Task Whois(TcpClient client, Func<string, string> reply)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            var query = await reader.ReadLineAsync().WaitAsync(ReadTimeout);
            var bytes = Encoding.ASCII.GetBytes(reply(query));
            await stream.WriteAsync(bytes, 0, bytes.Length);
            client.Client.Shutdown(SocketShutdown.Send);
        }

        /// <summary>HTTP: GET any path with ?ip=&lt;address&gt; (without it, the caller's address).</summary>
        private static async Task Hostip(TcpClient client)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            var requestLine = await reader.ReadLineAsync().WaitAsync(ReadTimeout) ?? String.Empty;
            string header;
            do
            {
                header = await reader.ReadLineAsync().WaitAsync(ReadTimeout);
            }
            while (!String.IsNullOrEmpty(header));

            var parts = requestLine.Split(' ');
            string status, body;
            if (parts.Length < 2 || parts[0] != "GET")
            {
                status = "400 Bad Request";
                body = "Bad Request\n";
            }
            else
            {
                var ip = GetQueryValue(parts[1], "ip") ?? ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                status = "200 OK";
                body = TestNets.HostipXml(ip);
            }

            var content = Encoding.Latin1.GetBytes(body);
            var head = Encoding.ASCII.GetBytes(String.Format(
                "HTTP/1.1 {0}\r\nContent-Type: text/xml; charset=ISO-8859-1\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n",
                status, content.Length));
            await stream.WriteAsync(head, 0, head.Length);
            await stream.WriteAsync(content, 0, content.Length);
            client.Client.Shutdown(SocketShutdown.Send);
        }

        private static string GetQueryValue(string target, string name)
        {
            var question = target.IndexOf('?');
            if (question < 0)
            {
                return null;
            }
            foreach (var pair in target.Substring(question + 1).Split('&'))
            {
                var equals = pair.IndexOf('=');
                var key = equals < 0 ? pair : pair.Substring(0, equals);
                if (String.Equals(Uri.UnescapeDataString(key), name, StringComparison.OrdinalIgnoreCase))
                {
                    return equals < 0 ? String.Empty : Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
                }
            }
            return null;
        }
    }
}

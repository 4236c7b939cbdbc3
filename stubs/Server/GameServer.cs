// Stand-in for the game server: a TCP server on this machine (127.0.0.1) that relays every text
// line a client sends to every connected client, the sender included, as a room broadcasts.
// Port 0 takes a free port (Port tells which). Dispose stops it and drops the clients.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs
{
    public sealed class GameServer : IDisposable
    {
        readonly TcpListener listener;
        readonly List<TcpClient> clients = new List<TcpClient>();

        public int Port { get; private set; }

        public GameServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(Accept);
        }

        async Task Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = await listener.AcceptTcpClientAsync();
                    lock (clients) clients.Add(client);
                    _ = Task.Run(() => Serve(client));
                }
            }
            catch (Exception) { }
        }

        async Task Serve(TcpClient client)
        {
            try
            {
                StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
                    lock (clients)
                        foreach (TcpClient c in clients)
                            try { c.GetStream().Write(bytes, 0, bytes.Length); } catch (Exception) { }
                }
            }
            catch (Exception) { }
            lock (clients) clients.Remove(client);
            client.Close();
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients)
            {
                foreach (TcpClient c in clients) c.Close();
                clients.Clear();
            }
        }
    }
}

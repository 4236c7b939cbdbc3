using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SLua;
using UnityEngine;

/// <summary>
/// The connection to the game server, text lines both ways. Lua connects (to GameConfig.ServerIP)
/// and sends its own lines; the PvP classes send "code|payload" lines with a PvpMsg code.
/// What arrives is handed on in Update, on the game's thread: a line whose first field is a
/// number is PvP text (to reciveEvent, split on '|', and to Lua), any other line is socket text
/// for Lua. Lua also gets the state (1 connected, 0 closed), socket errors, and each send that
/// failed with its line.
/// </summary>
[CustomLuaClass]
public class SocketHelper
{
    static SocketHelper _instance;

    public event Action<string[]> reciveEvent;

    TcpClient _client;
    StreamWriter _writer;
    // Filled by the reading thread; each entry runs only while its connection is still the current one.
    readonly ConcurrentQueue<Action> _inbox = new ConcurrentQueue<Action>();

    public static SocketHelper GetInstance()
    {
        if (_instance == null)
            _instance = new SocketHelper();
        return _instance;
    }

    public static void SendMsg(PvpMsg code, string msg)
    {
        GetInstance().Send((int)code + "|" + msg);
    }

    /// <summary>
    /// address is "host:port". A connection made before is closed first.
    /// </summary>
    public void Connect(string address)
    {
        Close();
        string[] parts = address.Split(':');
        TcpClient client = new TcpClient();
        _client = client;
        Task.Run(() => Read(client, parts[0], int.Parse(parts[1])));
    }

    public void Send(string line)
    {
        try
        {
            if (_writer == null)
                throw new IOException("not connected");
            _writer.Write(line + "\n");
        }
        catch (Exception e)
        {
            AppBoot.instance.slua.NetError(e.Message, line);
        }
    }

    public void Close()
    {
        if (_client != null)
            _client.Close();
        _client = null;
        _writer = null;
    }

    [DoNotToLua]
    public void Update()
    {
        Action received;
        while (_inbox.TryDequeue(out received))
            received();
    }

    async Task Read(TcpClient client, string host, int port)
    {
        try
        {
            await client.ConnectAsync(host, port);
            Post(client, () =>
            {
                _writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
                _writer.AutoFlush = true;
                AppBoot.instance.slua.ReceiveFromSocketState(1);
            });
            StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            string line;
            while ((line = await reader.ReadLineAsync()) != null)
            {
                string text = line;
                Post(client, () => Receive(text));
            }
        }
        catch (Exception e)
        {
            Post(client, () => AppBoot.instance.slua.ReceiveFromSocketError(e.GetBaseException().Message));
        }
        Post(client, () =>
        {
            _writer = null;
            AppBoot.instance.slua.ReceiveFromSocketState(0);
        });
    }

    void Post(TcpClient client, Action action)
    {
        _inbox.Enqueue(() => { if (client == _client) action(); });
    }

    void Receive(string line)
    {
        string[] data = line.Split('|');
        int code;
        if (!int.TryParse(data[0], out code))
        {
            AppBoot.instance.slua.ReceiveFromSocket(line);
            return;
        }
        AppBoot.instance.slua.ReceiveFromPvpSocket(line);
        if (reciveEvent != null)
            reciveEvent(data);
    }
}

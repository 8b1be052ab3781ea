// Stand-in for the game's server: UDP on loopback, answers the client's requests from its World.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MessageProtocolInterface;
using Server.MessageProtocol;

namespace GameServer;

/// <summary>
/// Receives datagrams on a background thread, turns each into its message class by the type id
/// in its first 4 bytes, changes the world as asked and sends the answers.
/// </summary>
public partial class Server
{
    private readonly World world;
    private readonly object gate = new object();
    private readonly Dictionary<IPEndPoint, int> clients = new Dictionary<IPEndPoint, int>();
    private Socket socket;
    private Thread thread;
    private Timer tick;
    private HashSet<int> moved = new HashSet<int>(), movedBefore = new HashSet<int>();
    private volatile bool running;

    public int Port { get; private set; }

    public Server(string worldJsonPath)
    {
        this.world = World.Load(worldJsonPath);
    }

    /// <summary>Binds 127.0.0.1:port (0 = a free port) and starts the receive loop.</summary>
    public void Start(int port)
    {
        this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        this.socket.Bind(new IPEndPoint(IPAddress.Loopback, port));
        this.Port = ((IPEndPoint)this.socket.LocalEndPoint).Port;
        this.running = true;
        this.thread = new Thread(this.ReceiveLoop) { IsBackground = true, Name = "GameServer" };
        this.thread.Start();
        this.tick = new Timer(this.Tick, null, 100, 100);
    }

    public void Stop()
    {
        this.running = false;
        this.tick?.Dispose();
        this.socket?.Close();
        this.thread?.Join(1000);
    }

    private void ReceiveLoop()
    {
        byte[] buffer = new byte[65536];
        while (this.running)
        {
            EndPoint from = new IPEndPoint(IPAddress.Any, 0);
            int length;
            try { length = this.socket.ReceiveFrom(buffer, ref from); }
            catch (SocketException) { continue; }
            catch (ObjectDisposedException) { break; }
            if (length < 4) continue;
            byte[] data = new byte[length];
            Array.Copy(buffer, data, length);
            try
            {
                lock (this.gate) this.Handle((IPEndPoint)from, data);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine("bad datagram from " + from + ": " + e.Message);
            }
        }
    }

    /// <summary>
    /// Every 100 ms: a character that sent positions in the tick before and none since has its position repeated to
    /// its channel once; the client stops another character's walk when its position repeats.
    /// </summary>
    private void Tick(object state)
    {
        lock (this.gate)
        {
            foreach (CharacterData c in this.movedBefore.Except(this.moved).Select(this.world.Character).Where(c => c != null))
                this.SendToChannel(c.ChannelId, StateMessage(c.ChannelId, 0, 1, new[] { c }));
            this.movedBefore = this.moved;
            this.moved = new HashSet<int>();
        }
    }

    private void Send(IPEndPoint to, IMessage message)
    {
        try { this.socket.SendTo(message.GetDataStream(), to); }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
    }

    /// <summary>Every list answer repeats its count and carries one thing; an empty list sends nothing.</summary>
    private void SendList<T>(IPEndPoint to, List<T> things, Func<T, int, IMessage> make)
    {
        foreach (T thing in things) this.Send(to, make(thing, things.Count));
    }

    /// <summary>Endpoints whose character is in the channel.</summary>
    private List<IPEndPoint> ClientsIn(int channelId)
    {
        return this.clients.Where(c => this.world.Character(c.Value)?.ChannelId == channelId).Select(c => c.Key).ToList();
    }

    private void SendToChannel(int channelId, IMessage message, IPEndPoint except = null)
    {
        foreach (IPEndPoint to in this.ClientsIn(channelId))
            if (!to.Equals(except)) this.Send(to, message);
    }

    private static T Parse<T>(byte[] data) where T : IMessage, new()
    {
        T message = new T();
        message.ParseDataStream(data);
        return message;
    }
}

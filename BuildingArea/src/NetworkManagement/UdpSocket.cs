using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using MessageProtocolInterface;

namespace NetworkManagement
{
	/// <summary>
	/// A UDP socket connected to the game server. A background loop puts every received datagram
	/// into a queue, which the main thread drains through TryReceive.
	/// </summary>
	public class UdpSocket
	{
		private readonly UdpClient client;
		private readonly ConcurrentQueue<byte[]> receivedDatagrams = new ConcurrentQueue<byte[]>();
		private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

		public bool IsOpen { get; private set; }

		/// <summary>
		/// Connecting a UDP socket sends nothing; it only fixes the remote end, so datagrams from
		/// other senders are not received.
		/// </summary>
		public UdpSocket(string host, int port)
		{
			this.client = new UdpClient();
			this.client.Connect(host, port);
			this.IsOpen = true;
			Task.Run(this.ReceiveLoop);
		}

		public void Send(IMessage message)
		{
			byte[] dataStream = message.GetDataStream();
			this.client.Send(dataStream, dataStream.Length);
		}

		public bool TryReceive(out byte[] dataStream)
		{
			return this.receivedDatagrams.TryDequeue(out dataStream);
		}

		public void Close()
		{
			this.IsOpen = false;
			this.cancellation.Cancel();
			this.client.Close();
		}

		/// <summary>
		/// A refused port (nothing listening yet) shows up as a SocketException on receive, so the
		/// loop only ends once the socket is closed.
		/// </summary>
		private async Task ReceiveLoop()
		{
			while (this.IsOpen)
			{
				try
				{
					UdpReceiveResult result = await this.client.ReceiveAsync(this.cancellation.Token);
					this.receivedDatagrams.Enqueue(result.Buffer);
				}
				catch (OperationCanceledException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				catch (SocketException)
				{
				}
			}
		}
	}
}

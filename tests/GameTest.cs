using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in and the client keep static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the server stand-in in-process on a free port with a fresh world, and the game against it
    /// through the example's scenes.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected GameServer.Server Server;

        protected void StartGame(int characterId = 1, int channelId = 1)
        {
            // The game's socket hands datagrams on from thread pool work; the test host blocks some pool
            // threads, and with as few as the cores the answers would wait for new threads.
            ThreadPool.SetMinThreads(8, 8);
            this.Server = new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "world.json"));
            this.Server.Start(0);
            Example.Game.Start("127.0.0.1", this.Server.Port, characterId, channelId);
        }

        /// <summary>The screen lines that hold every one of the given parts.</summary>
        protected static string[] ScreenLines(params string[] parts)
        {
            return Host.Screen().Split('\n').Where(l => parts.All(l.Contains)).ToArray();
        }

        public void Dispose()
        {
            this.Server?.Stop();
            Host.Reset();
        }
    }
}

/*
 * Parses option pairs, starts the game, then echoes each stdin line with its command output until
 * input ends or a line is just "quit". A start timeout is printed but does not end the program, so
 * the screen is still shown and commands still run in whatever state the game reached.
 */
using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: `--character N --channel N --host H --port P`, then one command a line from stdin until quit.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string host = "127.0.0.1";
            int port = 4000, character = 1, channel = 1;
            // Options are read two at a time. A trailing option with no value is ignored, and an
            // unknown option exits with code 2. A port, character or channel value that is not a
            // number makes int.Parse throw.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--host": host = args[i + 1]; break;
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--character": character = int.Parse(args[i + 1]); break;
                    case "--channel": channel = int.Parse(args[i + 1]); break;
                    default: Console.Error.WriteLine($"unknown option {args[i]}"); return 2;
                }
            }
            try
            {
                Game.Start(host, port, character, channel);
            }
            catch (TimeoutException e)
            {
                Console.WriteLine(e.Message);
            }
            Console.WriteLine(Host.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine($"> {line}");
                Console.WriteLine(Game.Command(line));
            }
            return 0;
        }
    }
}

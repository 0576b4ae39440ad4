// The start: reads typed commands from standard input, one a line, and prints a short line per command
// (and what `show` returns). With no input it runs until standard input ends.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (Array.IndexOf(args, "-v") >= 0)
            {
                Debug.Echo = true;
            }

            GameHost game = GameHost.Start(null);
            Console.WriteLine(game.Status());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line == "quit")
                {
                    Console.WriteLine("bye");
                    break;
                }
                Console.WriteLine(game.Command(line));
            }
            return 0;
        }
    }
}

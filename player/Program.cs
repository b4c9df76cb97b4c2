// The start: does the engine's part for one scene. It creates the scene's root objects, runs the
// player loop at a fixed 60 frames a second of game time, and feeds typed commands to the
// stand-in's input and event system.
using System;
using System.IO;
using StandIn;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            string scene = args.Length > 0 ? args[0] : "";
            if (!Scenes.Create(scene))
            {
                Console.Error.WriteLine("usage: player <scene>   scenes: " + string.Join(", ", Scenes.Names));
                return 2;
            }
            Commands commands = new Commands();
            commands.Settle();
            string line;
            while (!Application.isQuitting && (line = Console.In.ReadLine()) != null)
            {
                if (!commands.Run(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}

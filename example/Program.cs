/*
 * The start: does the host program's part of Unity. Loads the first scene through the scene table,
 * runs the frame loop in real time and reads commands from standard input, one a line.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BitcoinDealer.Example
{
    public static class Program
    {
        private const float FrameTime = 1f / 30f;

        /// <summary>Where the rates requests go unless WEB_REQUEST_HOSTS says otherwise: the local rates service.</summary>
        private const string LocalRatesService = "min-api.cryptocompare.com=http://127.0.0.1:5080";

        public static int Main(string[] args)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WEB_REQUEST_HOSTS")))
                Environment.SetEnvironmentVariable("WEB_REQUEST_HOSTS", LocalRatesService);
            SceneTable.Install();
            StandIn.LoadSceneNow(args.Length > 0 ? args[0] : "HomeScene");
            StandIn.Step(FrameTime);
            Console.WriteLine("Scene " + StandIn.ActiveScene.name + " loaded. Commands: show, click PATH, drag PATH DX, wait SECONDS, back, focus on|off, quit");
            Task<string> input = Task.Run(Console.ReadLine);
            while (!StandIn.QuitRequested)
            {
                if (input.IsCompleted)
                {
                    string line = input.Result;
                    if (line == null)
                        break;
                    StandIn.Step(FrameTime);
                    foreach (var output in Host.Execute(line))
                        Console.WriteLine(output);
                    input = Task.Run(Console.ReadLine);
                    continue;
                }
                RunRealTime();
                Thread.Sleep(10);
            }
            Application.Quit();
            return 0;
        }

        /// <summary>The one real-time clock of the frame loop and of the host's waits.</summary>
        internal static readonly Stopwatch Clock = Stopwatch.StartNew();

        private static double _lastFrame;

        internal static void RunRealTime()
        {
            double now = Clock.Elapsed.TotalSeconds;
            if (now - _lastFrame < FrameTime)
                return;
            StandIn.Step((float) Math.Min(now - _lastFrame, 0.25));
            _lastFrame = now;
        }
    }
}

// Stand-in for RAGE Plugin Hook's SDK (the game and the hook can't run here): fibers on game time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Rage
{
    /// <summary>
    /// A fiber on game time. Each runs on a thread of its own, but as in the game only one runs at
    /// a time: the one that Game.MoveTimeOn wakes, until it sleeps or ends.
    /// </summary>
    public class GameFiber
    {
        static readonly List<GameFiber> parked = new List<GameFiber>();
        static readonly SemaphoreSlim yielded = new SemaphoreSlim(0);
        static long turns;
        [ThreadStatic] static GameFiber current;

        readonly ThreadStart start;
        readonly string name;
        readonly SemaphoreSlim resume = new SemaphoreSlim(0);
        Thread thread;
        uint wakeAt;
        long turn;

        GameFiber(ThreadStart start, string name)
        {
            this.start = start;
            this.name = name;
        }

        public static GameFiber StartNew(ThreadStart start, string name = null)
        {
            var fiber = new GameFiber(start, name);
            fiber.Park(Game.GameTime);
            return fiber;
        }

        /// <summary>Parks the running fiber until game time has moved on by the duration.</summary>
        public static void Sleep(int duration)
        {
            var fiber = current;
            fiber.Park(Game.GameTime + (uint)duration);
            yielded.Release();
            fiber.resume.Wait();
        }

        internal static void RunUntil(uint end)
        {
            while (true)
            {
                var due = parked.Where(f => f.wakeAt <= end).OrderBy(f => f.wakeAt).ThenBy(f => f.turn).FirstOrDefault();
                if (due == null)
                {
                    break;
                }
                parked.Remove(due);
                Game.GameTime = Math.Max(Game.GameTime, due.wakeAt);
                due.Resume();
                yielded.Wait();
            }
            Game.GameTime = end;
        }

        // Fibers parked before a reset are never woken again; their threads stay blocked in the background.
        internal static void Clear()
        {
            parked.Clear();
        }

        void Park(uint time)
        {
            wakeAt = time;
            turn = turns++;
            parked.Add(this);
        }

        void Resume()
        {
            if (thread != null)
            {
                resume.Release();
                return;
            }
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        void Run()
        {
            current = this;
            try
            {
                start();
            }
            // A thread abort is the process ending, not the fiber failing.
            catch (Exception e) when (!(e is ThreadAbortException))
            {
                Game.LogTrivial("fiber " + name + " ended by " + e.GetType().Name + ": " + e.Message);
            }
            yielded.Release();
        }
    }
}

using System;
using System.Threading;
using System.Windows.Forms;

namespace TimeMod.Example
{
    /// <summary>
    /// Plays the game's part: loads the mod, ticks it every Interval ms and hands it the keys typed
    /// on standard input, one key name a line.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            Time script = new Time();
            // One lock, so that a key and a tick never run at the same time.
            object game = new object();
            int ticks = 0;
            TimerCallback tick = state =>
            {
                lock (game)
                {
                    script.RaiseTick();
                    ticks++;
                    Monitor.PulseAll(game);
                }
            };
            using (new System.Threading.Timer(tick, null, 0, script.Interval))
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    Keys key;
                    if (!Enum.TryParse(line.Trim(), true, out key))
                    {
                        Console.WriteLine("Not a key: " + line);
                        continue;
                    }
                    lock (game)
                    {
                        script.RaiseKeyDown(key);
                        // The mod's speed reaches the game on the next tick.
                        int seen = ticks;
                        while (ticks == seen)
                            Monitor.Wait(game);
                        Console.WriteLine("TimeScale: " + GTA.Game.TimeScale);
                    }
                }
            }
        }
    }
}

/*
 * Exercises the mod end to end through its tick and key events, reading results from
 * GTA.Game.TimeScale and from console text captured in a StringWriter. Each test instance saves
 * the settings file beside the mod's assembly, and Dispose writes it back, so an ini that Load
 * writes for one test does not leak into the next. Load ticks once before any key, and Press
 * follows each key with a tick, because the scale is read only after a tick.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TimeMod.Tests
{
    /// <summary>
    /// Drives the real mod as the game does: ticks, key presses, then the game's TimeScale and the
    /// text shown. One class, since GTA.Game is static.
    /// </summary>
    public class TimeTests : IDisposable
    {
        public TimeTests()
        {
            // File.ReadAllText throws if the file is absent, so the shipped ini must sit beside
            // the assembly before any test runs.
            shipped_Ini = File.ReadAllText(ini_Path);
            // Every later console write, including Game.DisplayText, goes to shown for the
            // Contains checks.
            Console.SetOut(shown);
        }

        public void Dispose()
        {
            File.WriteAllText(ini_Path, shipped_Ini);
        }

        /// <summary>Loads the mod with the given TimeMod.ini, or the shipped one, and ticks once.</summary>
        static Time Load(string ini = null)
        {
            if (ini != null)
                File.WriteAllText(ini_Path, ini);
            Time time = new Time();
            time.RaiseTick();
            return time;
        }

        /// <summary>Presses each key with a tick after it and gives the TimeScale after each.</summary>
        static float[] Press(Time time, params Keys[] keys)
        {
            // Each entry is the TimeScale after that key's tick; for example, F6 then F5 on the
            // shipped ini gives {1, 0.75}.
            return Array.ConvertAll(keys, key =>
            {
                time.RaiseKeyDown(key);
                time.RaiseTick();
                return GTA.Game.TimeScale;
            });
        }

        [Fact]
        public void SettingsComeFromIniWithDefaultsForAbsentEntries()
        {
            Time time = Load("[Keys]\nTimeSlowKey=F9\n[Values]\nTimeSlowSetting1=0.25\n");
            // With TimeSlowKey set to F9, F5 no longer slows, giving 1; the first F9 takes 0.25
            // from the ini, and the second falls back to the default 0.5.
            Assert.Equal(new[] { 1F, 1F, 0.25F, 0.5F }, Press(time, Keys.F6, Keys.F5, Keys.F9, Keys.F9));
        }

        [Fact]
        public void FirstNormalKeyEnables()
        {
            Time time = Load();
            Assert.Equal(new[] { 1F, 1F }, Press(time, Keys.F5, Keys.F7));
            Assert.DoesNotContain("Loaded", shown.ToString());
            Assert.Equal(new[] { 1F, 0.75F }, Press(time, Keys.F6, Keys.F5));
            Assert.Contains("TimeMode - Loaded & Enabled.", shown.ToString());
        }

        [Fact]
        public void SlowStepsDownAndStaysWithTimeScaleSetOnTick()
        {
            Time time = Load();
            Press(time, Keys.F6);
            // The key press alone leaves TimeScale at 1; only the following tick applies 0.75.
            time.RaiseKeyDown(Keys.F5);
            Assert.Equal(1F, GTA.Game.TimeScale);
            time.RaiseTick();
            Assert.Equal(0.75F, GTA.Game.TimeScale);
            // Past the lowest level, further slow presses hold at 0.1.
            Assert.Equal(new[] { 0.5F, 0.1F, 0.1F }, Press(time, Keys.F5, Keys.F5, Keys.F5));
        }

        [Fact]
        public void FastStepsUp()
        {
            Assert.Equal(new[] { 1F, 1.5F, 2F, 3F }, Press(Load(), Keys.F6, Keys.F7, Keys.F7, Keys.F7));
            Assert.DoesNotContain("Cannot change", shown.ToString());
        }

        [Fact]
        public void NormalGoesBackToOne()
        {
            Assert.Equal(new[] { 1F, 1.5F, 1F }, Press(Load(), Keys.F6, Keys.F7, Keys.F6));
        }

        [Fact]
        public void LevelsOnTheWrongSideOfOneRefuse()
        {
            // A slow level of 1 is refused with a message, so the scale stays at 1.
            Assert.Equal(new[] { 1F, 1F }, Press(Load("[Values]\nTimeSlowSetting3=1\n"), Keys.F6, Keys.F5));
            Assert.Contains("One of your 'Slow-Motion' values is greater than 1.", shown.ToString());
            Assert.Equal(new[] { 1F, 1F }, Press(Load("[Values]\nTimeFastSetting2=0.5\n"), Keys.F6, Keys.F7));
            Assert.Contains("One of your 'Fast-Motion' values is less than 1.", shown.ToString());
        }

        [Fact]
        public void SlowFromFastAndFastFromSlowRefuse()
        {
            Assert.Equal(new[] { 1F, 1.5F, 1.5F }, Press(Load(), Keys.F6, Keys.F7, Keys.F5));
            Assert.Contains("Cannot change to Slow-Motion if Fast-Motion is already enabled.", shown.ToString());
            Assert.Equal(new[] { 1F, 0.75F, 0.75F }, Press(Load(), Keys.F6, Keys.F5, Keys.F7));
            Assert.Contains("Cannot change to Fast-Motion if Slow-Motion is already enabled.", shown.ToString());
        }

        static readonly string ini_Path = Path.ChangeExtension(new Uri(typeof(Time).Assembly.CodeBase).LocalPath, ".ini");
        string shipped_Ini;
        StringWriter shown = new StringWriter();
    }
}

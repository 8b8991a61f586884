/*
 * Lets the player change the game's time scale by key. A keypress handler moves a shared current
 * value through three slow or three fast levels from the settings. A timer tick writes that value
 * to the game's time scale and rechecks whether the configured levels can be used. The normal key
 * must be pressed once to enable the mod, and until then other keys do nothing. Stepping in either
 * direction starts only from normal, so switching between slow and fast needs a return to normal
 * first.
 */
using System;
using System.Windows.Forms;

namespace TimeMod
{
    public class Time : GTA.Script
    {
        public Time()
        {
            // Keys and level values are read from the script's settings under the Keys and Values
            // sections, with the given defaults used as fallbacks.
            key_TimeShiftSlow = Settings.GetValueKey("TimeSlowKey", "Keys", Keys.F5);
            key_TimeShiftFast = Settings.GetValueKey("TimeFastKey", "Keys", Keys.F7);
            key_TimeNormal = Settings.GetValueKey("TimeNormalKey", "Keys", Keys.F6);
            time_Slow_Setting1 = Settings.GetValueFloat("TimeSlowSetting1", "Values", 0.75F);
            time_Slow_Setting2 = Settings.GetValueFloat("TimeSlowSetting2", "Values", 0.5F);
            time_Slow_Setting3 = Settings.GetValueFloat("TimeSlowSetting3", "Values", 0.1F);
            time_Fast_Setting1 = Settings.GetValueFloat("TimeFastSetting1", "Values", 1.5F);
            time_Fast_Setting2 = Settings.GetValueFloat("TimeFastSetting2", "Values", 2.0F);
            time_Fast_Setting3 = Settings.GetValueFloat("TimeFastSetting3", "Values", 3.0F);
            // The tick runs on this interval, so a key change reaches the game on the next tick
            // rather than at once.
            Interval = 100;
            this.Tick += TimeTick;
            this.KeyDown += TimeKey;
        }
        
        public void TimeTick(object sender, EventArgs t)
        {
            // This is reassigned on every tick, so any other change to the time scale is
            // overwritten by the current level.
            GTA.Game.TimeScale = time_Current;
            // Slow motion is usable only when all three slow levels are below normal, so a single
            // value of 1 or more blocks it. Both flags stay at their default false until the first
            // tick.
            if (time_Slow_Setting1 >= time_Normal || time_Slow_Setting2 >= time_Normal || time_Slow_Setting3 >= time_Normal)
            {
                can_SlowMotion = false;
            }
            else
            {
                can_SlowMotion = true;
            }
            // Fast motion needs every fast level at or above normal, so a level of exactly 1 is
            // allowed.
            if (time_Fast_Setting1 < time_Normal || time_Fast_Setting2 < time_Normal || time_Fast_Setting3 < time_Normal)
            {
                can_FastMotion = false;
            }
            else
            {
                can_FastMotion = true;
            }
        }
        
        public void TimeKey(object sender, GTA.KeyEventArgs t)
        {
            // The first press of the normal key only enables the mod. time_Current is already 1 at
            // that point, so the speed does not change.
            if (is_TimeModEnabled == false && t.Key == key_TimeNormal)
            {
                is_TimeModEnabled = true;
                GTA.Game.DisplayText("TimeMode - Loaded & Enabled.\nSwap TimeModes like Slow-Motion and Fast-Motion.\n\nCreated by SampleMaker\nYouTube.com/SampleMaker", 6000);
            }
            else
            {
                if (is_TimeModEnabled == true)
                {
                    if (t.Key == key_TimeNormal)
                    {
                        GTA.Game.DisplayText("TimeMode - Time Set to Normal");
                        time_Current = time_Normal;
                    }
                    if (t.Key == key_TimeShiftSlow && can_SlowMotion == true)
                    {
                        // Levels advance by exact float equality with the stored settings. With
                        // the defaults, presses give 1, 0.75, 0.5 and 0.1, and further presses
                        // leave 0.1 in place because no branch matches. From a fast level nothing
                        // matches either, so the value stays unchanged and the later check reports
                        // why.
                        if (time_Current == time_Normal)
                        {
                            time_Current = time_Slow_Setting1;
                        }
                        else if (time_Current == time_Slow_Setting1)
                        {
                            time_Current = time_Slow_Setting2;
                        }
                        else if (time_Current == time_Slow_Setting2)
                        {
                            time_Current = time_Slow_Setting3;
                        }
                        GTA.Game.DisplayText("TimeMode - Time Set to " + time_Current);
                    }
                    else
                    {
                        if (t.Key == key_TimeShiftSlow && can_SlowMotion == false)
                            GTA.Game.DisplayText("TimeMode - One of your 'Slow-Motion' values is greater than 1.\nChange the Slow-Motion value(s) in TimeMod.ini to be able to Slow-Motion.", 6500);
                    }
                    if (t.Key == key_TimeShiftFast && can_FastMotion == true)
                    {
                        // A level 1 of exactly 1.0 equals normal, so from it stepping goes on to
                        // level 2 rather than back to level 1.
                        if (time_Current == time_Normal && time_Current != time_Fast_Setting1)
                        {
                            time_Current = time_Fast_Setting1;
                        }
                        else if (time_Current == time_Fast_Setting1)
                        {
                            // With the defaults, the fast sequence is 1, 1.5, 2 and 3, and it
                            // stays at 3 after that.
                            time_Current = time_Fast_Setting2;
                        }
                        else if (time_Current == time_Fast_Setting2)
                        {
                            time_Current = time_Fast_Setting3;
                        }
                        GTA.Game.DisplayText("TimeMode - Time Set to " + time_Current);
                    }
                    else
                    {
                        if (t.Key == key_TimeShiftFast && can_FastMotion == false)
                            GTA.Game.DisplayText("TimeMode - One of your 'Fast-Motion' values is less than 1.\nChange the Fast-Motion value(s) in TimeMod.ini to be able to Fast-Motion.", 6500);
                    }
                    // This runs after the stepping above, so a blocked press shows both the
                    // unchanged value and this notice.
                    if (t.Key == key_TimeShiftSlow && time_Current > time_Normal)
                        GTA.Game.DisplayText("Cannot change to Slow-Motion if Fast-Motion is already enabled.\nChange to Normal TimeMode first.", 4000);
                    if (t.Key == key_TimeShiftFast && time_Current < time_Normal)
                        GTA.Game.DisplayText("Cannot change to Fast-Motion if Slow-Motion is already enabled.\nChange to Normal TimeMode first.", 4000);
                }
            }
        }
        Keys key_TimeShiftSlow;
        Keys key_TimeShiftFast;
        Keys key_TimeNormal;
        bool is_TimeModEnabled;
        float time_Slow_Setting1;
        float time_Slow_Setting2;
        float time_Slow_Setting3;
        float time_Fast_Setting1;
        float time_Fast_Setting2;
        float time_Fast_Setting3;
        /// <summary>
        /// The key handler sets this value and the tick pushes it to the game. It starts at normal
        /// speed.
        /// </summary>
        float time_Current = 1;
        float time_Normal = 1;
        bool can_SlowMotion;
        bool can_FastMotion;
    }
}

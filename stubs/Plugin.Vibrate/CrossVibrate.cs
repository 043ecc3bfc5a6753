// Stand-in for Plugin.Vibrate: the phone's vibration motor, a device that this machine lacks.
using System;

namespace Plugin.Vibrate
{
    public static class CrossVibrate
    {
        public static Wibracja Current { get; } = new Wibracja();
    }

    public class Wibracja
    {
        public void Vibration(TimeSpan czas) { }
    }
}

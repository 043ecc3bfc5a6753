// Stand-in for Plugin.DeviceInfo: the device that the program runs on, here this machine.
using System;
using System.Runtime.InteropServices;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static bool IsSupported => true;
        public static InformacjeOUrzadzeniu Current { get; } = new InformacjeOUrzadzeniu();
    }

    public class InformacjeOUrzadzeniu
    {
        public string Model => Environment.MachineName;
        public string Version => RuntimeInformation.OSDescription;
    }
}

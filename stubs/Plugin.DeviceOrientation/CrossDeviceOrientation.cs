// Stand-in for Plugin.DeviceOrientation: the phone's screen orientation, which follows the lock.
namespace Plugin.DeviceOrientation.Abstractions
{
    public enum DeviceOrientations { Undefined, Landscape, Portrait, LandscapeFlipped, PortraitFlipped }
}

namespace Plugin.DeviceOrientation
{
    using Plugin.DeviceOrientation.Abstractions;

    public static class CrossDeviceOrientation
    {
        public static Orientacja Current { get; } = new Orientacja();
    }

    public class Orientacja
    {
        public DeviceOrientations CurrentOrientation { get; private set; } = DeviceOrientations.Portrait;

        public void LockOrientation(DeviceOrientations orientation) => CurrentOrientation = orientation;

        /// <summary>
        /// Unlocking changes nothing here; a real phone would follow its sensor again.
        /// </summary>
        public void UnlockOrientation() { }
    }
}

// Stand-in for the Unity engine (no rendering): XR settings (a headset is a device: loading one
// just records its name), the Analytics service (it logs) and the SceneManagement namespace.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static string[] supportedDevices { get; } = { "None", "Oculus", "OpenVR" };
        /// <summary>"" while no headset is loaded.</summary>
        public static string loadedDeviceName { get; private set; } = "";
        public static bool enabled { get; set; }
        public static int eyeTextureHeight { get { return loadedDeviceName == "" ? 0 : 1440; } }

        public static void LoadDeviceByName(string deviceName)
        {
            loadedDeviceName = deviceName == "None" ? "" : deviceName ?? "";
        }
    }

    public enum TrackingSpaceType { Stationary, RoomScale }

    public static class XRDevice
    {
        static TrackingSpaceType space;
        public static bool SetTrackingSpaceType(TrackingSpaceType trackingSpaceType) { space = trackingSpaceType; return true; }
    }

    public static class InputTracking
    {
        /// <summary>Host stand-in: how many times the headset was recentred.</summary>
        public static int recenterCount { get; private set; }
        public static void Recenter() { recenterCount++; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>Logs "Analytics: &lt;name&gt; &lt;key&gt;=&lt;value&gt; ...".</summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            var sb = new StringBuilder("Analytics: ").Append(customEventName);
            if (eventData != null)
                foreach (var kv in eventData) sb.Append(' ').Append(kv.Key).Append('=').Append(kv.Value);
            Debug.Log(sb.ToString());
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scripts import this namespace; the one scene is built by the player.</summary>
    public static class SceneManager { }
}

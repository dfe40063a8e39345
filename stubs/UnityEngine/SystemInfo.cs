// Stand-in for Unity's SystemInfo: facts about the device. deviceModel is "PC" unless the host
// sets it. Host hooks: internal SetDeviceModel(string), Reset().
namespace UnityEngine
{
    public static class SystemInfo
    {
        private const string DefaultDeviceModel = "PC";

        public static string deviceModel { get; private set; } = DefaultDeviceModel;

        internal static void SetDeviceModel(string model)
        {
            deviceModel = model;
        }

        internal static void Reset()
        {
            deviceModel = DefaultDeviceModel;
        }
    }
}

/*
 * Shared state between scenes: Home sets Name, Company sets isCJ, and Work reads both; driverKey
 * is the queue name used for the D model settings.
 */
namespace PP_480_Manager.Device
{
    static class Dev
    {
        public static string Name { get; set; }
        public static bool isCJ { get; set; }
        public static readonly string PP480E = "PP-480E LABEL";
        public static readonly string PP480BT = "PP-480BT LABEL";
        public static readonly string PP480D = "PP-480D LABEL";

        public static readonly string driverKey = "PP-480 LABEL";
    }
}

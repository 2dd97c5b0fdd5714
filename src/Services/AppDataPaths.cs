namespace WeldaLio.Services
{
    public static class AppDataPaths
    {
        /// <summary>
        /// The name of the proxy settings file in the data folder.
        /// </summary>
        public static string GetProxySettingsFileName()
        {
            return "proxy.xml";
        }
    }
}

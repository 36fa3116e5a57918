/*
 * Compile-time settings read by the entry point when it starts the plugin, enriches and tags its
 * Serilog and Sentry output, and logs its start message.
 */
namespace Plugin
{
    public static class Consts
    {
        /// <summary>
        /// Same number as the literal in the PluginLicenseModuleId attribute on EntryPoint; nothing
        /// links the two, so change both together.
        /// </summary>
        public const int PluginLicenseModuleId = 21016318;

        public const string SentryDsn = "https://<sentry-key>@sentry.example/15";

        public const string ElkUrl = "https://logs.elk.example";

        public const string ReleaseVersion = "10.7.5";
        public const string ReleaseType = "dev";

        public const string ProjectName = "iiko-sailplay";

        public const string SourceName = "plugin";
        public const string PluginName = "SailPlayPlugin";

    }
}

/*
 * Starts the plugin when the front host constructs it and tears it down when the host disposes it.
 * The constructor builds a Serilog logger that writes to Sentry and to the host log, initialises
 * the SailPlayPlugin context and the view session, then passes a shared stack to
 * SailPlayPlugin.Plugin.Run. Dispose stops the plugin, empties that stack by disposing each entry,
 * shuts down the view session and flushes the logger. A startup failure is logged to the host log
 * and swallowed, leaving the plugin partly started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Plugin.LogEventSinks;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry;
using Sentry.Serilog;
using Serilog;
using Serilog.Formatting.Display;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {

        /// <summary>
        /// Handed to SailPlayPlugin.Plugin.Run at startup and emptied in Dispose; as a stack, the
        /// most recently added entry is released first.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            try
            {
                // The logger is configured first so that Run and the start message below can write
                // through it.
                InitializeComponents();
                ViewSession.Initialize();

                SailPlayPlugin.Plugin.Run(
                    subscriptions,
                    Consts.ProjectName,
                    Consts.ReleaseType,
                    Consts.ReleaseVersion
                );

                // Logged at Warning because the Sentry sink's MinimumEventLevel is Warning, so the
                // start message is sent to Sentry as an event rather than only kept as a
                // breadcrumb.
                Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                    Consts.ReleaseType
                );

            }
            catch (Exception ex)
            {
                // Uses the host log directly, because the Serilog logger may not exist if
                // InitializeLogger was what threw.
                PluginContext.Log.Error(ex.Message, ex);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlayPlugin.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = Consts.SentryDsn;
                    item.SendDefaultPii = true;
                    item.StackTraceMode = StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 100;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;
                    // Information and above is kept as breadcrumbs attached to later events, while
                    // only Warning and above is sent to Sentry as events.
                    item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    item.DefaultTags.Add("SourceName", Consts.SourceName);
                    item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        /// <summary>
        /// Tags Sentry events with the host terminal and restaurant taken from the host API;
        /// DefaultTags.Add throws on a duplicate key, so these names must differ from the tags
        /// added earlier.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var hostTerminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", hostTerminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", hostTerminal.Name);
            var hostRestaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", hostRestaurant.Name);
            item.DefaultTags.Add("DepartmentCode", hostRestaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // Stop runs before the stack is emptied; an InvalidComObjectException, raised when
                // the underlying COM object is already released, is ignored, while other errors
                // are logged and shutdown carries on.
                SailPlayPlugin.Plugin.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            // Each entry is disposed in its own try, so one failing entry does not keep the rest
            // from being disposed.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException)
                {
                }
                catch (Exception ex)
                {
                    PluginContext.Log.Error(ex.Message, ex);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }


            // After CloseAndFlush, Serilog calls no longer reach any sink, which is why the final
            // message goes straight to the host log.
            Log.CloseAndFlush();

            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}

// Stand-in for Sentry.Serilog (Sentry's Serilog sink), written over the real Sentry SDK package.
using System;
using System.Threading;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; } = LogEventLevel.Information;
        public LogEventLevel MinimumEventLevel { get; set; } = LogEventLevel.Error;
    }

    internal sealed class SentrySink(SentrySerilogOptions options) : ILogEventSink, IDisposable
    {
        private IDisposable sdk = SentrySdk.Init(options);

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            var (eventLevel, breadcrumbLevel) = logEvent.Level switch
            {
                LogEventLevel.Fatal => (SentryLevel.Fatal, BreadcrumbLevel.Fatal),
                LogEventLevel.Error => (SentryLevel.Error, BreadcrumbLevel.Error),
                LogEventLevel.Warning => (SentryLevel.Warning, BreadcrumbLevel.Warning),
                LogEventLevel.Information => (SentryLevel.Info, BreadcrumbLevel.Info),
                _ => (SentryLevel.Debug, BreadcrumbLevel.Debug),
            };
            // An event captured here gets no breadcrumb, unlike Sentry.Serilog, which also adds a
            // breadcrumb for a captured event whose level reaches MinimumBreadcrumbLevel.
            if (logEvent.Level >= options.MinimumEventLevel)
            {
                var sentryEvent = new SentryEvent(logEvent.Exception)
                {
                    Level = eventLevel,
                    Message = new SentryMessage { Message = logEvent.MessageTemplate.Text, Formatted = message },
                };
                foreach (var property in logEvent.Properties)
                {
                    sentryEvent.SetExtra(property.Key, property.Value.ToString());
                }
                SentrySdk.CaptureEvent(sentryEvent);
            }
            else if (logEvent.Level >= options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message, level: breadcrumbLevel);
            }
        }

        public void Dispose() => Interlocked.Exchange(ref sdk, null)?.Dispose();
    }
}

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration writeTo, Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure?.Invoke(options);
            return writeTo.Sink(new SentrySink(options));
        }
    }
}

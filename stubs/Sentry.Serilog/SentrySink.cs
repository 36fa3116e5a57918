// Stand-in for Sentry.Serilog (Sentry's Serilog sink), written over the real Sentry SDK package:
// events at or above MinimumEventLevel go to Sentry, lower ones at or above MinimumBreadcrumbLevel become breadcrumbs.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    /// <summary>
    /// Настройки Sentry для приёмника Serilog.
    /// </summary>
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; } = LogEventLevel.Information;
        public LogEventLevel MinimumEventLevel { get; set; } = LogEventLevel.Error;
    }

    /// <summary>
    /// Приёмник Serilog, отправляющий события в Sentry; освобождение дожидается отправки и закрывает SDK.
    /// </summary>
    internal sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions options;
        private IDisposable sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            this.options = options;
            sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            if (logEvent.Level >= options.MinimumEventLevel)
            {
                var sentryEvent = new SentryEvent(logEvent.Exception)
                {
                    Level = ToSentryLevel(logEvent.Level),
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
                SentrySdk.AddBreadcrumb(message, level: ToBreadcrumbLevel(logEvent.Level));
            }
        }

        private static SentryLevel ToSentryLevel(LogEventLevel level) => level switch
        {
            LogEventLevel.Fatal => SentryLevel.Fatal,
            LogEventLevel.Error => SentryLevel.Error,
            LogEventLevel.Warning => SentryLevel.Warning,
            LogEventLevel.Information => SentryLevel.Info,
            _ => SentryLevel.Debug,
        };

        private static BreadcrumbLevel ToBreadcrumbLevel(LogEventLevel level) => level switch
        {
            LogEventLevel.Fatal => BreadcrumbLevel.Fatal,
            LogEventLevel.Error => BreadcrumbLevel.Error,
            LogEventLevel.Warning => BreadcrumbLevel.Warning,
            LogEventLevel.Information => BreadcrumbLevel.Info,
            _ => BreadcrumbLevel.Debug,
        };

        public void Dispose()
        {
            var handle = sdk;
            sdk = null;
            if (handle != null)
            {
                SentrySdk.Flush(options.FlushTimeout);
                handle.Dispose();
            }
        }
    }
}

namespace Serilog
{
    /// <summary>
    /// <c>WriteTo.Sentry(...)</c>.
    /// </summary>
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

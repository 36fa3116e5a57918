// Stand-in for Awesome.Iiko.ViewSession (the maker's window host): one WPF UI thread, one window at a time.
// Mono has no PresentationFramework: no WPF type in fields or in ShowView's signature; Window only in Show/CloseCurrent.
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Awesome.Iiko.ViewSession.Enums;

namespace Awesome.Iiko.ViewSession
{
    public interface IViewSession
    {
        void ShowView(Func<object> viewFactory);
        void Close();
    }

    public class ViewSession : IViewSession
    {
        private static readonly object Sync = new();
        private static Thread uiThread;
        private static Dispatcher dispatcher;
        private object currentWindow;

        public ViewSession(ProcessAttachingType type)
        {
        }

        public static void Initialize()
        {
            lock (Sync)
            {
                if (uiThread != null)
                {
                    return;
                }
                using var ready = new ManualResetEventSlim();
                uiThread = new Thread(() =>
                {
                    dispatcher = Dispatcher.CurrentDispatcher;
                    ready.Set();
                    Dispatcher.Run();
                })
                {
                    IsBackground = true,
                    Name = "ViewSession UI",
                };
                uiThread.SetApartmentState(ApartmentState.STA);
                uiThread.Start();
                ready.Wait();
            }
        }

        public static void Shutdown()
        {
            lock (Sync)
            {
                if (uiThread == null)
                {
                    return;
                }
                dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(dispatcher.InvokeShutdown));
                uiThread.Join(TimeSpan.FromSeconds(5));
                uiThread = null;
                dispatcher = null;
            }
        }

        public void ShowView(Func<object> viewFactory) => Invoke(() => Show(viewFactory));

        public void Close()
        {
            if (currentWindow != null)
            {
                Invoke(CloseCurrent);
            }
        }

        // A failure on the UI thread (under Mono: JIT of Show) is rethrown to the caller instead of killing the process.
        // BeginInvoke and a wait, as Mono's Dispatcher.Invoke never returns.
        private static void Invoke(Action action)
        {
            var ui = dispatcher ?? throw new InvalidOperationException("ViewSession.Initialize() has not been called.");
            if (ui.CheckAccess())
            {
                action();
                return;
            }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            ui.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    done.Set();
                }
            }));
            done.Wait();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        private void Show(Func<object> viewFactory)
        {
            CloseCurrent();
            var window = (Window)viewFactory();
            window.Closed += (sender, _) => Interlocked.CompareExchange(ref currentWindow, null, sender);
            currentWindow = window;
            window.Show();
        }

        private void CloseCurrent() => ((Window)Interlocked.Exchange(ref currentWindow, null))?.Close();
    }
}

namespace Awesome.Iiko.ViewSession.Enums
{
    public enum ProcessAttachingType { LocalNetworkConnection }
}

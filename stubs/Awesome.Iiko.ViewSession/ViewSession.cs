// Stand-in for Awesome.Iiko.ViewSession (the maker's window host for iikoFront plug-ins): one UI thread
// (a WPF dispatcher) for the plug-in's windows, and a session that shows one window at a time on it.
// Under Mono (no PresentationFramework) Initialize, Shutdown and Close with no window must still run:
// so no field has a WPF type, Window is touched only in methods that run when a window exists, and ShowView takes
// Func<object> (a class implementing an interface method whose signature names Window cannot load under Mono).
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Awesome.Iiko.ViewSession.Enums;

namespace Awesome.Iiko.ViewSession
{
    /// <summary>
    /// Сеанс показа окон плагина.
    /// </summary>
    public interface IViewSession
    {
        /// <summary>
        /// Закрыть текущее окно и показать окно (<see cref="Window"/>), созданное фабрикой (в потоке UI).
        /// </summary>
        void ShowView(Func<object> viewFactory);

        /// <summary>
        /// Закрыть текущее окно.
        /// </summary>
        void Close();
    }

    /// <summary>
    /// Сеанс показа окон в общем потоке UI (<see cref="Initialize"/> / <see cref="Shutdown"/>).
    /// </summary>
    public class ViewSession : IViewSession
    {
        private static readonly object Sync = new object();
        private static Thread uiThread;
        private static Dispatcher dispatcher;

        /// <summary>
        /// Текущее окно (<see cref="Window"/>), хранится как object.
        /// </summary>
        private object currentWindow;

        public ViewSession(ProcessAttachingType type)
        {
        }

        /// <summary>
        /// Запустить поток UI (повторный вызов ничего не делает).
        /// </summary>
        public static void Initialize()
        {
            lock (Sync)
            {
                if (uiThread != null)
                {
                    return;
                }
                using var ready = new ManualResetEventSlim();
                var thread = new Thread(() =>
                {
                    dispatcher = Dispatcher.CurrentDispatcher;
                    ready.Set();
                    Dispatcher.Run();
                })
                {
                    IsBackground = true,
                    Name = "ViewSession UI",
                };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
                uiThread = thread;
            }
        }

        /// <summary>
        /// Остановить поток UI (окна закрываются вместе с ним).
        /// </summary>
        public static void Shutdown()
        {
            lock (Sync)
            {
                if (uiThread == null)
                {
                    return;
                }
                var ui = dispatcher;
                ui.BeginInvoke(DispatcherPriority.Send, new Action(ui.InvokeShutdown));
                uiThread.Join(TimeSpan.FromSeconds(5));
                uiThread = null;
                dispatcher = null;
            }
        }

        public void ShowView(Func<object> viewFactory)
        {
            if (viewFactory == null)
            {
                throw new ArgumentNullException(nameof(viewFactory));
            }
            Invoke(() => Show(viewFactory));
        }

        public void Close()
        {
            if (currentWindow == null)
            {
                return;
            }
            Invoke(CloseCurrent);
        }

        private static void Invoke(Action action)
        {
            var ui = dispatcher ?? throw new InvalidOperationException("ViewSession.Initialize() has not been called.");
            if (ui.CheckAccess())
            {
                action();
            }
            else
            {
                ui.Invoke(DispatcherPriority.Normal, action);
            }
        }

        private void Show(Func<object> viewFactory)
        {
            CloseCurrent();
            var window = (Window)viewFactory();
            if (window == null)
            {
                return;
            }
            window.Closed += (sender, _) => Interlocked.CompareExchange(ref currentWindow, null, sender);
            currentWindow = window;
            window.Show();
        }

        private void CloseCurrent()
        {
            var window = (Window)Interlocked.Exchange(ref currentWindow, null);
            window?.Close();
        }
    }
}

namespace Awesome.Iiko.ViewSession.Enums
{
    /// <summary>
    /// Способ подключения к процессу iikoFront.
    /// </summary>
    public enum ProcessAttachingType
    {
        LocalNetworkConnection,
    }
}

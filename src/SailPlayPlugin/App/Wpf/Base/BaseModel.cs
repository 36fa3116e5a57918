using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using SailPlayPlugin.App.Helpers;
using Serilog;

namespace SailPlayPlugin.App.Wpf.Base
{
    /// <summary>
    /// Базовая модель представления
    /// </summary>
    public class BaseModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Количество выполняемых фоновых операций
        /// </summary>
        private int _loadingCount;

        /// <summary>
        /// Блокировка счётчика операций и сообщения о загрузке
        /// </summary>
        private readonly object _loadingLock = new object();

        /// <summary>
        /// Сообщение о загрузке
        /// </summary>
        private string _loadingMessage;

        /// <summary>
        /// Событие изменения свойства
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Модель отображения окна
        /// </summary>
        public BaseViewModel ViewModel { get; set; }

        /// <summary>
        /// Сообщение о загрузке (null, когда загрузки нет)
        /// </summary>
        public string LoadingMessage => _loadingMessage;

        /// <summary>
        /// Выполняется ли фоновая операция
        /// </summary>
        public bool IsLoading => Volatile.Read(ref _loadingCount) > 0;

        /// <summary>
        /// Выполнить операцию в фоне, показывая сообщение о загрузке
        /// </summary>
        /// <param name="action">Операция</param>
        /// <returns>Задача операции</returns>
        public Task RunLoadingOperation(Action action)
        {
            // The increment, the IsLoading notice and the message are set under the same lock as
            // the decrement-and-clear in finally. Without it, an operation that is ending could
            // clear the message a new one just set.
            lock (_loadingLock)
            {
                // Interlocked is still needed inside the lock because IsLoading reads the counter
                // with Volatile.Read without locking.
                Interlocked.Increment(ref _loadingCount);
                // The notice is raised on the caller's thread, while the lock is held, so handlers
                // run under it.
                OnPropertyChanged(nameof(IsLoading));
                SetLoadingMessage(CultureHelper.GetCultureString("string_loading"));
            }

            // The action runs on a thread-pool thread. Any work on WPF objects inside it must go
            // through the window's Dispatcher.
            return Task.Run(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and swallowed, so the returned task never faults and
                    // callers get no error from it.
                    Log.Error(ex, ex.Message);
                }
                finally
                {
                    lock (_loadingLock)
                    {
                        // Only the last overlapping operation clears the message. Example: two
                        // starts raise the count 0→1→2. The first finish drops it to 1 and keeps
                        // the text; the second drops it to 0 and clears it.
                        if (Interlocked.Decrement(ref _loadingCount) == 0)
                        {
                            ClearLoadingMessage();
                        }
                    }

                    // This is raised from the pool thread, outside the lock.
                    OnPropertyChanged(nameof(IsLoading));
                }
            });
        }

        /// <summary>
        /// Задать сообщение о загрузке
        /// </summary>
        /// <param name="message">Сообщение</param>
        public void SetLoadingMessage(string message)
        {
            // The field is written without the loading lock. A message set during an operation is
            // still cleared when the count reaches zero.
            _loadingMessage = message;
            OnPropertyChanged(nameof(LoadingMessage));
        }

        /// <summary>
        /// Убрать сообщение о загрузке
        /// </summary>
        public void ClearLoadingMessage() => SetLoadingMessage(null);

        /// <summary>
        /// Сообщить об изменении свойства
        /// </summary>
        /// <param name="name">Имя свойства</param>
        protected void OnPropertyChanged(string name)
        {
            // Handlers run on whatever thread raised the change, often a pool thread from
            // RunLoadingOperation.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Утилизация
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Утилизация
        /// </summary>
        /// <param name="disposing">Вызвано из Dispose</param>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

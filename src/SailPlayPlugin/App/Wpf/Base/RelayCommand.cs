using System;
using System.Windows.Input;

namespace SailPlayPlugin.App.Wpf.Base
{
    /// <summary>
    /// Команда с действием и условием выполнения
    /// </summary>
    public class RelayCommand : ICommand
    {
        /// <summary>
        /// Действие
        /// </summary>
        private readonly Action<object> _execute;

        /// <summary>
        /// Условие выполнения
        /// </summary>
        private readonly Predicate<object> _canExecute;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="execute">Действие</param>
        /// <param name="canExecute">Условие выполнения</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            // A null action fails here at construction rather than later at Execute.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            // A null predicate is allowed, and CanExecute then always returns true. The typed
            // subclass passes default(T) for any parameter not of type T, including null.
            _canExecute = canExecute;
        }

        /// <summary>
        /// Событие изменения возможности выполнения
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Re-query notices come from WPF's CommandManager. It raises them on input and focus
            // changes, or after RaiseCanExecuteChanged.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Можно ли выполнить
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        /// <summary>
        /// Выполнить
        /// </summary>
        public void Execute(object parameter) => _execute(parameter);

        /// <summary>
        /// Перепроверить возможность выполнения
        /// </summary>
        public void RaiseCanExecuteChanged() => CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    /// Команда с типизированным параметром
    /// </summary>
    /// <typeparam name="T">Тип параметра</typeparam>
    public class RelayCommand<T> : RelayCommand
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="execute">Действие</param>
        /// <param name="canExecute">Условие выполнения</param>
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
            : base(x => execute(x is T value ? value : default),
                canExecute == null ? null : x => canExecute(x is T value ? value : default))
        {
        }
    }
}

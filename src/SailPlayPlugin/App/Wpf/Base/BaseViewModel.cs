using System.ComponentModel;
using System.Windows;

namespace SailPlayPlugin.App.Wpf.Base
{
    /// <summary>
    /// Базовая модель отображения
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Модель представления
        /// </summary>
        private BaseModel _model;

        /// <summary>
        /// Окно (хранится как object, чтобы класс загружался без WPF)
        /// </summary>
        private object _window;

        /// <summary>
        /// Событие изменения свойства
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Модель представления
        /// </summary>
        public BaseModel Model
        {
            get => _model;
            set
            {
                // Detaching the old model stops it forwarding changes to this view model. It also
                // drops the reference the old model's event held to this view model.
                if (_model != null)
                {
                    _model.PropertyChanged -= OnModelPropertyChanged;
                }

                _model = value;

                if (_model != null)
                {
                    _model.PropertyChanged += OnModelPropertyChanged;
                    // The back-link lets the model reach ViewModel.Window, for example to close
                    // the window.
                    _model.ViewModel = this;
                }

                // An empty property name tells WPF bindings that every property may have changed.
                OnPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Окно
        /// </summary>
        public Window Window
        {
            // The field is typed object, so the cast yields null when nothing or a non-Window was
            // stored.
            get => _window as Window;
            set => _window = value;
        }

        /// <summary>
        /// Сообщить об изменении свойства
        /// </summary>
        /// <param name="name">Имя свойства</param>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Передать изменение свойства модели
        /// </summary>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Model property names are re-raised unchanged, so view bindings must use the same
            // names.
            OnPropertyChanged(e.PropertyName);
        }
    }
}

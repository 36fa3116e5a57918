using System.Windows;

namespace SailPlayPlugin.App.Wpf.Base
{
    /// <summary>
    /// Фабрика окон MVVM
    /// </summary>
    public static class MvvmFactory
    {
        /// <summary>
        /// Связать модель, модель отображения и окно
        /// </summary>
        /// <param name="model">Модель представления</param>
        /// <param name="viewModel">Модель отображения</param>
        /// <param name="view">Окно</param>
        /// <returns>Окно</returns>
        public static Window CreateWindow(BaseModel model, BaseViewModel viewModel, Window view)
        {
            // The model is attached first, so its ViewModel back-link exists before the view
            // binds.
            viewModel.Model = model;
            viewModel.Window = view;
            // DataContext is set last, so the first binding pass sees a view model that is already
            // linked.
            view.DataContext = viewModel;
            // The model is disposed when the window closes. The view model and its subscription to
            // the model are left as they are.
            view.Closed += (sender, args) => model.Dispose();

            return view;
        }
    }
}

/*
 * Builds the configurator window. A new view, a model that receives the IViewManager and its view
 * model are joined by MvvmFactory.CreateWindow, and the window it creates is returned.
 */
using Resto.Front.Api.UI;
using System.Windows;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models.Config;
using SailPlayPlugin.App.Wpf.ViewModels.Config;

namespace SailPlayPlugin.App.Wpf.Views.Config
{
    /// <summary>
    /// Логика взаимодействия для MtsPremiumConfiguratorView.xaml
    /// </summary>
    public partial class MtsPremiumConfiguratorView : Window
    {
        public MtsPremiumConfiguratorView()
        {
            InitializeComponent();
            // Applies the language dictionary once the XAML has been loaded.
            CultureHelper.SetLanguageDictionary(this);
        }

        public static Window Generator(IViewManager viewManager)
        {
            var view = new MtsPremiumConfiguratorView();
            // The view manager goes only to the model; the view and the view model get no
            // arguments.
            var model = new MtsPremiumConfiguratorModel(viewManager);
            var viewModel = new MtsPremiumConfiguratorViewModel();
            var window = MvvmFactory.CreateWindow(model, viewModel, view);
            return window;
        }
    }
}

/*
 * Builds the new card window from a new view, a NewCardModel and a NewCardViewModel joined by
 * MvvmFactory, the same way the registration window is built.
 */
using Resto.Front.Api;
using Resto.Front.Api.UI;
using System;
using System.Windows;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models;
using SailPlayPlugin.App.Wpf.ViewModels;

namespace SailPlayPlugin.App.Wpf.Views
{
    /// <summary>
    /// Логика взаимодействия для NewCardView.xaml
    /// </summary>
    public partial class NewCardView : Window
    {
        public NewCardView()
        {
            InitializeComponent();
            CultureHelper.SetLanguageDictionary(this);
        }

        public static Window Generator(Guid? orderId, IViewManager viewManager,
            Action<Exception> onError, IOperationService operationService)
        {
            Window view = new NewCardView();
            // Falls back to PluginContext.Operations when no operation service is passed, and the
            // order id may be null.
            var model = new NewCardModel(orderId, viewManager, onError,
                operationService ?? PluginContext.Operations);
            var viewModel = new NewCardViewModel();
            var window = MvvmFactory.CreateWindow(model, viewModel, view);
            return window;
        }
    }
}

/*
 * Code-behind for a guest profile window found by phone. Generator creates the view, a model from
 * the phone, optional order id, view manager and error callback, and a view model. It returns the
 * window MvvmFactory makes of them, and attaches no barcode scanner.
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
    /// Логика взаимодействия для GuestProfileView.xaml
    /// </summary>
    public partial class GuestProfileView : Window
    {
        public GuestProfileView()
        {
            InitializeComponent();
            CultureHelper.SetLanguageDictionary(this);
        }

        public static Window Generator(string phone, Guid? orderId, IViewManager viewManager,
            Action<Exception> onError, IOperationService operationService)
        {
            Window view = new GuestProfileView();
            // A null operationService becomes PluginContext.Operations, and orderId passes through
            // unchanged even when null.
            var model = new GuestProfileModel(phone, orderId, viewManager, onError,
                operationService ?? PluginContext.Operations);
            var viewModel = new GuestProfileViewModel();
            var window = MvvmFactory.CreateWindow(model, viewModel, view);
            return window;
        }
    }
}

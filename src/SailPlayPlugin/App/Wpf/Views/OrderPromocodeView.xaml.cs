/*
 * Builds the promocode window for an order. The view, an OrderPromocodeModel and its view model
 * are created, and a BarcodeScanner on the view passes scans to the model's OnBarcodeScanned.
 * MvvmFactory then joins them into the returned window.
 */
using Resto.Front.Api;
using Resto.Front.Api.UI;
using System;
using System.Windows;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models;
using SailPlayPlugin.App.Wpf.ViewModels;
using SailPlayPlugin.App.Wpf.Helpers;

namespace SailPlayPlugin.App.Wpf.Views
{
    /// <summary>
    /// Логика взаимодействия для OrderPromocodeView.xaml
    /// </summary>
    public partial class OrderPromocodeView : Window
    {
        /// <summary>
        /// Assigned only in Generator, so it stays null for views created directly.
        /// </summary>
        public BarcodeScanner BarcodeScanner { get; private set; }

        public OrderPromocodeView()
        {
            InitializeComponent();
            CultureHelper.SetLanguageDictionary(this);
        }

        public static Window Generator(Guid orderGuid, IViewManager viewManager, Action<Exception> onError,
            IOperationService operationService)
        {
            var view = new OrderPromocodeView();
            // A null operationService falls back to PluginContext.Operations.
            var model = new OrderPromocodeModel(orderGuid, viewManager, onError,
                operationService ?? PluginContext.Operations);
            var viewModel = new OrderPromocodeViewModel();
            view.BarcodeScanner = new BarcodeScanner(view, model.OnBarcodeScanned);
            var window = MvvmFactory.CreateWindow(model, viewModel, view);

            return window;
        }
    }
}

/*
 * Builds the window that shows guest information for an order and connects barcode scanning to it.
 * The generator creates the view, model and view model, and attaches a BarcodeScanner that passes
 * scans to the model's OnBarcodeScanned. It then lets MvvmFactory join the three.
 */
using System;
using System.Windows;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Helpers;
using SailPlayPlugin.App.Wpf.Models;
using SailPlayPlugin.App.Wpf.ViewModels;

namespace SailPlayPlugin.App.Wpf.Views
{
    /// <summary>
    /// Логика взаимодействия для OrderGuestInfoView.xaml
    /// </summary>
    public partial class OrderGuestInfoView : Window
    {
        /// <summary>
        /// Set only by Generator, so a view built with the constructor alone has no scanner.
        /// </summary>
        public BarcodeScanner BarcodeScanner { get; private set; }

        public OrderGuestInfoView()
        {
            InitializeComponent();
            CultureHelper.SetLanguageDictionary(this);
        }

        public static Window Generator(Guid orderId, IViewManager viewManager, Action<Exception> onError,
            IOperationService operationService)
        {
            var view = new OrderGuestInfoView();
            var model = new OrderGuestInfoModel(orderId, viewManager, onError,
                operationService ?? PluginContext.Operations);
            var viewModel = new OrderGuestInfoViewModel();
            // Attached before CreateWindow, so the scanner is in place when the factory returns
            // the window.
            view.BarcodeScanner = new BarcodeScanner(view, model.OnBarcodeScanned);
            var window = MvvmFactory.CreateWindow(model, viewModel, view);

            return window;
        }
    }
}

/*
 * Code-behind for a window opened from an order. Generator builds the view, a model bound to the
 * order id and a view model. It sends the view's scanned barcodes to the model, and MvvmFactory
 * joins the three into the window that Generator returns.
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
    /// Логика взаимодействия для ActionSelectorView.xaml
    /// </summary>
    public partial class ActionSelectorView : Window
    {
        /// <summary>
        /// Set only in Generator, so a view made with the bare constructor has no scanner.
        /// </summary>
        public BarcodeScanner BarcodeScanner { get; private set; }

        public ActionSelectorView()
        {
            InitializeComponent();
            CultureHelper.SetLanguageDictionary(this);
        }

        public static Window Generator(Guid orderId, IViewManager viewManager, Action<Exception> onError,
            IOperationService operationService)
        {
            var view = new ActionSelectorView();
            // A null operationService falls back to PluginContext.Operations.
            var model = new ActionSelectorModel(orderId, viewManager, onError,
                operationService ?? PluginContext.Operations);
            var viewModel = new ActionSelectorViewModel();
            view.BarcodeScanner = new BarcodeScanner(view, model.OnBarcodeScanned);
            var window = MvvmFactory.CreateWindow(model, viewModel, view);

            return window;
        }
    }
}

/*
 * Builds the guest registration window, which may be tied to an order, from a new view, a
 * GuestRegistrationModel and a GuestRegistrationViewModel joined by MvvmFactory.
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
    /// Логика взаимодействия для GuestRegistrationView.xaml
    /// </summary>
    public partial class GuestRegistrationView : Window
    {
        public GuestRegistrationView()
        {
            InitializeComponent();
            CultureHelper.SetLanguageDictionary(this);
        }

        public static Window Generator(Guid? orderId, IViewManager viewManager,
            Action<Exception> onError, IOperationService operationService)
        {
            Window view = new GuestRegistrationView();
            // A null operationService is replaced with PluginContext.Operations, so callers may
            // pass null to use the plugin-wide service; orderId may also be null.
            var model = new GuestRegistrationModel(orderId, viewManager, onError,
                operationService ?? PluginContext.Operations);
            var viewModel = new GuestRegistrationViewModel();
            var window = MvvmFactory.CreateWindow(model, viewModel, view);
            return window;
        }
    }
}

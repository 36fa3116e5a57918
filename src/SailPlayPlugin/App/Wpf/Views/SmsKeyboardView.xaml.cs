/*
 * Builds the SMS keyboard window for a phone number. The view manager and an optional callback go
 * to SmsKeyboardModel, and MvvmFactory joins the view, model and view model.
 */
using Resto.Front.Api.UI;
using System;
using System.Windows;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models;
using SailPlayPlugin.App.Wpf.ViewModels;

namespace SailPlayPlugin.App.Wpf.Views
{
    public partial class SmsKeyboardView : Window
    {
        public SmsKeyboardView()
        {
            InitializeComponent();
            CultureHelper.SetLanguageDictionary(this);
        }

        /// <summary>
        /// onValueChange defaults to null, so callers may omit it, and the model then receives
        /// null.
        /// </summary>
        public static Window Generator(string phone, IViewManager viewManager, Action<bool> onValueChange = null)
        {
            Window view = new SmsKeyboardView();
            var model = new SmsKeyboardModel(phone, viewManager, onValueChange);
            var viewModel = new SmsKeyboardViewModel();
            var window = MvvmFactory.CreateWindow(model, viewModel, view);
            return window;
        }
    }
}

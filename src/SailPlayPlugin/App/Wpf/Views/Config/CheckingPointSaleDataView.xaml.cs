/*
 * Creates the window that checks point-of-sale data for a given address. It joins a new view, a
 * CheckingPointSaleDataModel built from that address and its view model through MvvmFactory.
 */
using System;
using System.Windows;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models.Config;
using SailPlayPlugin.App.Wpf.ViewModels.Config;

namespace SailPlayPlugin.App.Wpf.Views.Config
{
    /// <summary>
    /// Логика взаимодействия для CheckingPointSaleDataView.xaml
    /// </summary>
    public partial class CheckingPointSaleDataView : Window
    {
        public CheckingPointSaleDataView()
        {
            InitializeComponent();
            // Called after InitializeComponent, so it works on the XAML content that is already
            // loaded.
            CultureHelper.SetLanguageDictionary(this);
        }

        public static Window Generator(String address)
        {
            var view = new CheckingPointSaleDataView();
            var model = new CheckingPointSaleDataModel(address);
            var viewModel = new CheckingPointSaleDataViewModel();
            var window = MvvmFactory.CreateWindow(model, viewModel, view);
            return window;
        }
    }
}

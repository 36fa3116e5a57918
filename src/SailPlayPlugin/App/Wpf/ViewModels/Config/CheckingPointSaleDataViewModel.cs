/*
 * Exposes a CheckingPointSaleDataModel's address and its apply and cancel actions to WPF bindings,
 * with no state of its own.
 */
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models.Config;

namespace SailPlayPlugin.App.Wpf.ViewModels.Config
{
    public class CheckingPointSaleDataViewModel : BaseViewModel
	{
        /// <summary>
        /// The base model is cast with as, so this is null when the base holds another model type;
        /// the getter tolerates that, but the setter and both commands need a model.
        /// </summary>
        public new CheckingPointSaleDataModel Model => base.Model as CheckingPointSaleDataModel;

        public string Address
        {
            get => Model?.Address;
            set => Model.Address = value;
        }

        public RelayCommand ApplyCommand
                    => new RelayCommand(_ => { Model.Apply(); });

        public RelayCommand CancelCommand
                    => new RelayCommand(_ => { Model.Cancel(); });

        public CheckingPointSaleDataViewModel()
        {
        }
    }
}

/*
 * Gives the MTS bonus pop-up back and to-order commands that forward to an OrderMtsBonusModel,
 * which the constructor creates when the base has none.
 */
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models;

namespace SailPlayPlugin.App.Wpf.ViewModels
{
	public class OrderMtsBonusViewModel : BaseViewModel
	{
		public new OrderMtsBonusModel Model => base.Model as OrderMtsBonusModel;

		public RelayCommand BackCommand
			=> new RelayCommand(obj => { Model?.GoToBackPopUp(); });

		public RelayCommand ToOrderCommand
			=> new RelayCommand(obj => { Model?.ToOrder(); });

		public OrderMtsBonusViewModel() => base.Model = base.Model ?? new OrderMtsBonusModel();
	}
}

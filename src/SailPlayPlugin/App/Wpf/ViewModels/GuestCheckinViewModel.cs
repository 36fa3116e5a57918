/*
 * Backs the guest check-in pop-up: phone and card number entry, their enabled flags, hint texts
 * and navigation commands, all forwarded to a GuestCheckinModel. The constructor supplies a fresh
 * model when the base has none, so getters and commands normally find one. The hint texts switch
 * on whether the model has a ViewManager.
 */
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Validators;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models;

namespace SailPlayPlugin.App.Wpf.ViewModels
{
	internal class GuestCheckinViewModel : BaseViewModel
	{
		public new GuestCheckinModel Model => base.Model as GuestCheckinModel;

		public string Phone
		{
			get => Model?.Phone;
			set => Model.Phone = value;
		}

		public string CardNumber
		{
			get => Model?.CardNumber;
			set => Model.CardNumber = value;
		}

		public bool IsPhoneEnabled
		{
			get => Model?.IsPhoneEnabled ?? false;
			set => Model.IsPhoneEnabled = value;
		}

		public bool IsCardNumberEnabled
		{
			get => Model?.IsCardNumberEnabled ?? false;
			set => Model.IsCardNumberEnabled = value;
		}

		/// <summary>
		/// Without a model or its ViewManager, this shows the scan-card prompt instead of the
		/// check-in description.
		/// </summary>
		public string FirstHintText
	        => Model?.ViewManager == null
			? CultureHelper.GetCultureString("string_to_check_in_scan_guest_card")
			: CultureHelper.GetCultureString("string_guest_check_in_description");

		public string SecondHintText
            => Model?.ViewManager == null
			? string.Empty
			: CultureHelper.GetCultureString("string_guest_check_in_description_second");

		public RelayCommand ShowPhoneKeyboardCommand
			=> new RelayCommand(x => { Model?.ShowPhoneKeyboard(); });

		public RelayCommand ShowCardNumberKeyboardCommand
			=> new RelayCommand(x => { Model?.ShowCardNumberKeyboard(); });

		public RelayCommand ClosePopUpCommand
			=> new RelayCommand(x => { Model?.ClosePopUp(); });

		public RelayCommand ClearingInputCommand
			=> new RelayCommand(x => { Model?.ClearingInputs(); });

		public RelayCommand GoToBackPopUpCommand
			=> new RelayCommand(x => { Model?.GoToBackPopUp(); });

		/// <summary>
		/// Can run when the phone passes PhoneValidator or the card number holds non-whitespace
		/// text; for example, an invalid phone with a card number of " " keeps it disabled.
		/// </summary>
		public RelayCommand GoToUserInfoCommand
			=> new RelayCommand(x => { Model?.GoToUserInfo(); },
				x => new PhoneValidator().Validate(Phone).IsValid ||
					 !string.IsNullOrWhiteSpace(CardNumber));

		public GuestCheckinViewModel() => base.Model = base.Model ?? new GuestCheckinModel();
	}
}

/*
 * Drives new-card registration: phone, SMS code and card number entry, a resend countdown, and the
 * commands that send the code and register the card. Every field lives in NewCardModel. The
 * can-execute checks read it through the null-safe getters, and the constructor creates a model if
 * the base has none.
 */
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models;
using SailPlayPlugin.App.Validators;

namespace SailPlayPlugin.App.Wpf.ViewModels
{
	internal class NewCardViewModel : BaseViewModel
	{
		public new NewCardModel Model => base.Model as NewCardModel;

		public int NumberSecondsBeforeSending
		{
			get => Model?.NumberSecondsBeforeSending ?? 0;
			set => Model.NumberSecondsBeforeSending = value;
		}

		public string Phone
		{
			get => Model?.Phone;
			set => Model.Phone = value;
		}

		public string Code
		{
			get => Model?.Code;
			set => Model.Code = value;
		}

		public string CardNumber
		{
			get => Model?.CardNumber;
			set => Model.CardNumber = value;
		}

		public string ResendButtonText
		{
			get => Model?.ResendButtonText;
			set => Model.ResendButtonText = value;
		}

		public RelayCommand CloseCommand
			=> new RelayCommand(x => { Model?.ClosePopUp(); });

		public RelayCommand ShowPhoneKeyboardCommand
			=> new RelayCommand(x => { Model?.ShowPhoneKeyboard(); });

		public RelayCommand ShowSmsCodeKeyboardCommand
			=> new RelayCommand(x => { Model?.ShowSmsCodeKeyboard(); });

		public RelayCommand ShowCardNumberKeyboardCommand
			=> new RelayCommand(x => { Model?.ShowCardNumberKeyboard(); });

		public RelayCommand ClearingInputCommand
			=> new RelayCommand(x => { Model?.ClearingInput(); },
				x => !string.IsNullOrEmpty(Phone));

		/// <summary>
		/// Enabled only while the model's _orderId is set.
		/// </summary>
		public RelayCommand BackCommand
			=> new RelayCommand(x => { Model?.GoToBack(); },
				x => Model?._orderId != null);

		/// <summary>
		/// Needs the countdown at exactly 0 and a phone that passes PhoneValidator; with 30 seconds
		/// left it stays disabled whatever the phone.
		/// </summary>
		public RelayCommand SendCodeButtonCommand
			=> new RelayCommand(x => { Model?.SendSmsCode(); },
				x =>
				NumberSecondsBeforeSending == 0 &&
				new PhoneValidator().Validate(Phone).IsValid);

		/// <summary>
		/// Whether registration can run is decided by the model; without a model the command stays
		/// disabled.
		/// </summary>
		public RelayCommand RegButtonCommand
			=> new RelayCommand(x => { Model?.NewCardRegistration(); },
				x => Model?.CanNewCardRegistration() ?? false);

		public NewCardViewModel() => base.Model = base.Model ?? new NewCardModel();
	}
}

/*
 * Binds the guest registration pop-up to a GuestRegistrationModel. Phone, SMS code, card number,
 * resend countdown and button text are forwarded to the model, and the commands call its keyboard,
 * send, register, back, clear and close methods. Getters fall back to null or 0 without a model,
 * but setters do not check for one. Whether a command is enabled is worked out from the model
 * state each time it is queried.
 */
using System.Windows;
using SailPlayPlugin.App.Validators;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Helpers;
using SailPlayPlugin.App.Wpf.Models;

namespace SailPlayPlugin.App.Wpf.ViewModels
{
    class GuestRegistrationViewModel : BaseViewModel
    {
        public GuestRegistrationModel Model => base.Model as GuestRegistrationModel;

        public int NumberSecondsBeforeSending
        {
            // Returns 0 without a model, which also counts as a finished countdown.
            get => Model?.NumberSecondsBeforeSending ?? 0;
            set { Model.NumberSecondsBeforeSending = value; }
        }

        public string Phone
        {
            get => Model?.Phone;
            set { Model.Phone = value; }
        }

        public string Code
        {
            get => Model?.Code;
            set { Model.Code = value; }
        }

        public string CardNumber
        {
            get => Model?.CardNumber;
            set { Model.CardNumber = value; }
        }

        public string ResendButtonText
        {
            get => Model?.ResendButtonText;
            set { Model.ResendButtonText = value; }
        }

        public RelayCommand CloseCommand
        {
            get { return new RelayCommand(_ => { Model?.ClosePopUp(); }); }
        }

        public RelayCommand ShowPhoneKeyboardCommand
        {
            get { return new RelayCommand(_ => { Model?.ShowPhoneKeyboard(); }); }
        }

        public RelayCommand ShowSmsCodeKeyboardCommand
        {
            get { return new RelayCommand(_ => { Model?.ShowSmsCodeKeyboard(); }); }
        }

        public RelayCommand ShowCardNumberKeyboardCommand
        {
            get { return new RelayCommand(_ => { Model?.ShowCardNumberKeyboard(); }); }
        }

        public RelayCommand ClearingInputCommand
        {
            get { return new RelayCommand(_ => { Model?.ClearingInput(); }, _ => !string.IsNullOrEmpty(Phone)); }
        }

        public RelayCommand BackCommand
        {
            // Enabled only when the model holds an order id.
            get { return new RelayCommand(_ => { Model?.GoToBack(); }, _ => Model?._orderId != null); }
        }

        public RelayCommand RegButtonCommand
        {
            // Disabled when there is no model.
            get { return new RelayCommand(_ => { Model?.Registration(); }, _ => Model?.CanRegistration() ?? false); }
        }

        public RelayCommand SendCodeButtonCommand
        {
            // Sending needs both a finished countdown and a phone that passes PhoneValidator, e.g.
            // with 15 seconds left the command stays disabled whatever the phone.
            get { return new RelayCommand(_ => { Model?.SendSmsCode(); }, _ => NumberSecondsBeforeSending == 0 && new PhoneValidator().Validate(Phone).IsValid); }
        }

        public GuestRegistrationViewModel()
        {
            base.Model = base.Model ?? new GuestRegistrationModel();
        }
    }
}

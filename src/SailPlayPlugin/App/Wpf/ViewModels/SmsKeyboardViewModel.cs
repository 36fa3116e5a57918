/*
 * Backs the SMS code keyboard window: the entered code, a resend countdown with its button text,
 * and the window state, all stored in SmsKeyboardModel. Commands forward sending, showing the
 * keyboard, cancel and OK to the model, which the constructor creates if the base has none.
 */
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Models;
using System.Windows;

namespace SailPlayPlugin.App.Wpf.ViewModels
{
	internal class SmsKeyboardViewModel : BaseViewModel
    {
        public new SmsKeyboardModel Model => base.Model as SmsKeyboardModel;

        public int NumberSecondsBeforeSending
        {
            get => Model?.NumberSecondsBeforeSending ?? 0;
            set => Model.NumberSecondsBeforeSending = value;
        }

        public string ResendButtonText
        {
            get => Model?.ResendButtonText;
            set => Model.ResendButtonText = value;
        }

        public string Code
        {
            get => Model?.Code;
            set => Model.Code = value;
        }
        public WindowState WindowState
        {
            // Defaults to Normal without a model.
            get => Model?.WindowState ?? WindowState.Normal;
            set => Model.WindowState = value;
        }

        /// <summary>
        /// Resending is allowed only when the countdown reads exactly 0; with 15 seconds left it
        /// stays disabled.
        /// </summary>
        public RelayCommand SendCodeButtonCommand
            => new RelayCommand(x => { Model?.SendSmsCode(); },
                x => NumberSecondsBeforeSending == 0);

        public RelayCommand ShowSmsCodeKeyboardCommand
            => new RelayCommand(x => { Model?.ShowSmsCodeKeyboard(); });

        public RelayCommand CancelCommand
            => new RelayCommand(x => { Model?.Cancel(); });

        /// <summary>
        /// The model's CanOk decides whether OK can run; without a model it stays disabled.
        /// </summary>
        public RelayCommand OkCommand
            => new RelayCommand(x => { Model?.Ok(); }, x => Model?.CanOk() ?? false);

        public SmsKeyboardViewModel() => base.Model = base.Model ?? new SmsKeyboardModel();
    }
}

using Resto.Front.Api.UI;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Wpf.Base;
using System;
using System.Windows;

namespace SailPlayPlugin.App.Wpf.Models
{

	/// <summary>
	/// Модель представления для ввода смс кода
	/// </summary>
	internal class SmsKeyboardModel : BaseModel
    {
        /// <summary>
        /// Телефон
        /// </summary>
        private readonly string _phone;

        /// <summary>
        /// Менеджер отображения
        /// </summary>
        private readonly IViewManager _viewManager;

        /// <summary>
        /// Помощник SailPlay по смс
        /// </summary>
        private readonly SailPlaySmsHelper _smsHelper;

        /// <summary>
        /// Действие при изменении выбранного значения
        /// </summary>
        private readonly Action<bool> _onValueChange;

        /// <summary>
        /// Количество секунд до отправки
        /// </summary>
        private int _numberSecondsBeforeSending;

        /// <summary>
        /// Дефолтный текст кнопки отправки смс
        /// </summary>
        private static string SendSmsButtonDefaultText => CultureHelper.GetCultureString("string_send_sms_code");

        /// <summary>
        /// Количество секунд до отправки
        /// </summary>
        public int NumberSecondsBeforeSending
		{
			get => _numberSecondsBeforeSending;
            set
            {
                _numberSecondsBeforeSending = value;

                // A positive count shows the countdown text; zero or negative restores the default
                // send label.
                if (_numberSecondsBeforeSending > 0)
                {
                    ResendButtonText = string.Format(CultureHelper.GetCultureString("string_seconds"), _numberSecondsBeforeSending);
                }
                else
                {
                    ResendButtonText = SendSmsButtonDefaultText;
                }

                OnPropertyChanged(nameof(NumberSecondsBeforeSending));
            }
        }

        /// <summary>
        /// Текст кнопки
        /// </summary>
        private string _resendButtonText;

        /// <summary>
        /// Код смс
        /// </summary>
        private string _code;

        /// <summary>
        /// Состояние окна
        /// </summary>
        private WindowState _windowState;

        /// <summary>
        /// Текст кнопки
        /// </summary>
        public string ResendButtonText
        {
            get => _resendButtonText;
            set
            {
                _resendButtonText = value;
                OnPropertyChanged(nameof(ResendButtonText));
            }
        }

        /// <summary>
        /// Код смс
        /// </summary>
        public string Code
        {
			get => _code;
			set
			{
				_code = value;
				OnPropertyChanged(nameof(Code));
			}
		}

		/// <summary>
		/// Состояние окна
		/// </summary>
		public WindowState WindowState
		{
			get => _windowState;
			set
			{
				_windowState = value;
				OnPropertyChanged(nameof(WindowState));
			}
		}

		/// <summary>
		/// Основной конструктор
		/// </summary>
		public SmsKeyboardModel() { }

		/// <summary>
		/// Конструктор для окна ввода смс кода
		/// </summary>
		/// <param name="phone">Телефон</param>
		/// <param name="viewManager">Менеджер отображения</param>
		/// <param name="onValueChange">Действие при изменении выбранного значения</param>
		public SmsKeyboardModel(string phone, IViewManager viewManager, Action<bool> onValueChange = null)
        {
            _phone = phone;
            _viewManager = viewManager;
            _onValueChange = onValueChange;
            // Assigning zero here also sets the default button text through the setter.
            NumberSecondsBeforeSending = 0;
            // Written to the field directly, so no change notification is raised during
            // construction.
            _code = string.Empty;
            ResendButtonText = SendSmsButtonDefaultText;
            // The helper reports the remaining seconds through this callback, which drives the
            // countdown text on the button.
            _smsHelper = new SailPlaySmsHelper(secondsLeft => NumberSecondsBeforeSending = secondsLeft);
            // Runs last because it needs both _phone and _smsHelper to be set; opening the window
            // sends the code at once.
            SendSmsCode();
        }

        /// <summary>
        /// Отправить код смс
        /// </summary>
        public void SendSmsCode()
        {
            try
            {
                _smsHelper.SendAndGetSmsCode(_phone);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Показать клавиатуру ввода
        /// </summary>
        public void ShowSmsCodeKeyboard()
        {
            try
            {
				Code = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window, CultureHelper.GetCultureString("string_enter_code_from_sms"), Code, 4);
			}
			catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Отменить ввод смс кода
        /// </summary>
        public void Cancel()
        {
            try
            {
                // Cancellation is always reported as false before the window closes.
                _onValueChange?.Invoke(false);
                ViewModel.Window.Close();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Подтвердить смс код
        /// </summary>
        public void Ok()
        {
            try
            {
                // A missing helper counts as a failed check. The window closes whatever the
                // result, so the caller learns the outcome only through the callback.
                _onValueChange?.Invoke(_smsHelper?.SmsCodeCheck(Code) ?? false);
                ViewModel.Window.Close();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Возможно ли подтвердить код
        /// </summary>
        /// <returns></returns>
        public bool CanOk()
        {
            try
            {
				// Any failure during the check is logged and treated as "cannot confirm".
				return _smsHelper?.SmsCodeCheck(Code) ?? false;
			}
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Утилизация
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The helper is disposed only on an explicit dispose, not from a finalizer path. The
            // base cleanup runs afterwards in both cases.
            if (disposing)
            {
                _smsHelper?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

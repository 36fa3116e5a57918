using Resto.Front.Api;
using Resto.Front.Api.UI;
using SailPlayPlugin.App.Extensions.Order.SailPlay;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Views;
using Serilog;
using System;

namespace SailPlayPlugin.App.Wpf.Models
{
    /// <summary>
    /// Модель для ввода промокода в заказе
    /// </summary>
    internal class OrderPromocodeModel : BaseModel
	{
		/// <summary>
		/// Сервис работы с операциями
		/// </summary>
		private readonly IOperationService _operationService;

		/// <summary>
		/// Id заказа
		/// </summary>
		private readonly Guid _orderId;

		/// <summary>
		/// Менеджер отображения
		/// </summary>
		private readonly IViewManager _viewManager;

		/// <summary>
		/// Действие при получении ошибки
		/// </summary>
		private readonly Action<Exception> _onError;

		/// <summary>
		/// Промокод
		/// </summary>
		private string _promocode;

		/// <summary>
		/// Состояние добавления промокода
		/// </summary>
		private bool _isPromoCodeApplied;

		/// <summary>
		/// Set after a newline-submitted apply or after keyboard entry. The next Promocode
		/// assignment then resets the applied state and removes the previous code from the incoming
		/// text. For example, previous "ABC" and new value "ABCD" leave "D".
		/// </summary>
		private bool _clear;

		/// <summary>
		/// Свойство для работы с промокодом
		/// </summary>
		public string Promocode
		{
			get => _promocode;
			set
			{
				if (_clear)
				{
					IsPromoCodeApplied = false;

					// With no previous code, nothing is stripped or stored on this pass; only the
					// flag is reset.
					if (_promocode?.Length > 0)
					{
						_promocode = value.Replace(_promocode, string.Empty);
					}

					_clear = false;
				}
				else if ((value ?? "").Contains("\n"))
				{
					_clear = true;
					ApplyPromocode();
				}
				else
				{
					_promocode = value;
				}

				// Raised on every branch, so the bound field re-reads the stored code even when
				// the incoming value was discarded.
				OnPropertyChanged(nameof(Promocode));
			}
		}

		/// <summary>
		/// Состояние промокода
		/// </summary>
		public bool IsPromoCodeApplied
		{
			get => _isPromoCodeApplied;
			set
			{
				_isPromoCodeApplied = value;
				OnPropertyChanged(nameof(IsPromoCodeApplied));
				// The button toggles between cancel and apply. PromocodeButtonText is a plain
				// auto-property, so its change is announced by hand.
				PromocodeButtonText = _isPromoCodeApplied ? CultureHelper.GetCultureString("string_cancel") : CultureHelper.GetCultureString("string_apply");
				OnPropertyChanged(nameof(PromocodeButtonText));
			}
		}

		/// <summary>
		/// Текст кнопки
		/// </summary>
		public string PromocodeButtonText { get; set; }

		/// <summary>
		/// Основной конструктор
		/// </summary>
		public OrderPromocodeModel() { }

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="orderGuid">Id заказа</param>
		/// <param name="viewManager">Менеджер отображения</param>
		/// <param name="onError"></param>
		/// <param name="operationService">Сервис по работе с операциями</param>
		public OrderPromocodeModel(Guid orderGuid, IViewManager viewManager, Action<Exception> onError, IOperationService operationService)
		{
			_operationService = operationService;
			_orderId = orderGuid;
			_viewManager = viewManager;
			_onError = onError;

			var order = PluginContext.Operations.GetOrderById(orderGuid);
			// Set before Promocode so the button text is initialised even if nothing is applied.
			IsPromoCodeApplied = false;
			Promocode = order.GetPromocodeData();
		}

		/// <summary>
		/// Очистка поля ввода
		/// </summary>
		public void ClearingInput()
		{
			Promocode = string.Empty;
		}

		/// <summary>
		/// Применить промокод
		/// </summary>
		public void ApplyPromocode()
		{
			try
			{
				var order = PluginContext.Operations.GetOrderById(_orderId);

				// Only a code reported as Applied by the helper is written to the order.
				if (PromocodeHelper.CheckPromocode(Promocode) == PromocodeHelper.PromocodeStatus.Applied)
				{
					try
					{
						// A null result leaves the code not marked as applied.
						if (order.SetPromocodeData(Promocode, _operationService) == null)
						{
							return;
						}
					}
					catch (Exception ex)
					{
						Log.Error(ex, ex.Message);
					}

					IsPromoCodeApplied = true;
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
		}

		/// <summary>
		/// Показать виртуальную клавиатуру
		/// </summary>
		public void ShowPromocodeKeyboard()
		{
			try
			{
				Promocode = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window, CultureHelper.GetCultureString("string_enter_promo_code"), Promocode, 12);
				_clear = true;
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
		}

		/// <summary>
		/// Перейти в хаб
		/// </summary>
		public void GoToBackPopUp()
		{
			try
			{
				PluginContext.ViewSession.ShowView(() => ActionSelectorView.Generator(_orderId, _viewManager, _onError, _operationService));
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
		}

		/// <summary>
		/// Вернуться к заказу
		/// </summary>
		public void ToOrder()
		{
			// Dispatcher.Invoke runs Close on the window's own thread, so this can be called from
			// other threads.
			ViewModel.Window.Dispatcher.Invoke(
				() =>
				{
					ViewModel.Window.Close();
				});
		}

		/// <summary>
		/// Событие сканирования штрих кода
		/// </summary>
		/// <param name="value">Отсканированное значение</param>
		public void OnBarcodeScanned(string value)
		{
			RunLoadingOperation(() =>
				{
					try
					{
						// The order is re-read on each scan to work with its current state.
						var order = PluginContext.Operations.GetOrderById(_orderId);
						BarcodeScannedHelper.OnBarcodeScanned(value, order, _operationService, _viewManager);
					}
					catch (Exception ex)
					{
						Log.Error(ex, "An attempt to process the scanned value failed with an error: {ErrorMessage}", ex.Message);
					}
				});
		}
	}
}

using Resto.Front.Api;
using Resto.Front.Api.UI;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Validators;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Views;
using Serilog;
using System;
using static System.Threading.Thread;

namespace SailPlayPlugin.App.Wpf.Models
{
	/// <summary>
	/// Модель представления скидки по карте бонусов МТС для заказа
	/// </summary>
	public class OrderMtsBonusModel : BaseModel
	{
		/// <summary>
		/// Сервис операций
		/// </summary>
		private readonly IOperationService _operationService;

		/// <summary>
		/// Id заказа
		/// </summary>
		private readonly Guid _orderId;

		/// <summary>
		/// Менеджер используемых вьюх
		/// </summary>
		private readonly IViewManager _viewManager;

		/// <summary>
		/// Действие при получении ошибки
		/// </summary>
		private readonly Action<Exception> _onError;

		/// <summary>
		/// Конструктор
		/// </summary>
		public OrderMtsBonusModel()
		{

		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="orderGuid">Id заказа</param>
		/// <param name="viewManager">Менеджер используемых вьюх</param>
		/// <param name="onError"></param>
		public OrderMtsBonusModel(Guid orderGuid, IViewManager viewManager, Action<Exception> onError, IOperationService operationService)
		{
			_operationService = operationService;
			_orderId = orderGuid;
			_viewManager = viewManager;
			_onError = onError;
		}

		/// <summary>
		/// Перейти в хаб
		/// </summary>
		public void GoToBackPopUp()
		{
			try
			{
				// The action selector is reopened with the same order and services. A failure is
				// only logged, and this view stays open.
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
						// A barcode that fails validation is ignored without any message.
						if (new BonusLinkValidator().Validate(value).IsValid)
						{
							// The order is fetched again at scan time, so the latest state is
							// used.
							var order = PluginContext.Operations.GetOrderById(_orderId);
							BarcodeScannedHelper.OnBonusLinkScanned(value, order, _operationService);
						}
					}
					catch (Exception ex)
					{
						SetLoadingMessage(CultureHelper.GetCultureString("string_application_attempt_failed"));
						Log.Error(ex, "An attempt to apply the MTS promotion ended with an error: {ErrorMessage}", ex.Message);
						// This keeps the failure message visible for 3 seconds and blocks the
						// loading operation's thread for that time.
						Sleep(3000);
					}
				});
		}
	}
}

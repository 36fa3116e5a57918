/*
 * Lets the user edit the MTS authorization token and location id, which are loaded from
 * PluginContext.MtsConfig, and saves them only after a live check. Apply queries the location with
 * the candidate values and shows its address for confirmation. It then asks for the B_ADM
 * permission, writes the values to the shared config and persists them. Two flags, SuccessStage
 * and FailStage, encode the outcome, and DefaultStage is true when neither is set.
 */
using System;
using System.Windows;
using Resto.Front.Api.UI;
using RestSharp;
using SailPlayPlugin.App.Helpers;
using SailPlayPlugin.App.Helpers.Config;
using SailPlayPlugin.App.Wpf.Base;
using SailPlayPlugin.App.Wpf.Views.Config;
using Serilog;

namespace SailPlayPlugin.App.Wpf.Models.Config
{
	/// <summary>
	/// Provides presentation model for configurate parameters for mts premium requests.
	/// </summary>
	public class MtsPremiumConfiguratorModel : BaseModel
	{
		/// <summary>
		/// An iiko view manager.
		/// </summary>
		private readonly IViewManager _viewManager;

		private bool _successStage;
		private bool _failStage;
		private string _authorizationToken;
		private string _locationId;

		public bool SuccessStage
		{
			get => _successStage;
			set
			{
				if (!_successStage.Equals(value))
				{
					_successStage = value;
					// DefaultStage is derived from both flags, so each setter also raises its
					// change; the equality check skips notifications when nothing changes.
					OnPropertyChanged(nameof(DefaultStage));
					OnPropertyChanged(nameof(SuccessStage));
				}
			}
		}

		public bool FailStage
		{
			get => _failStage;
			set
			{
				if (!_failStage.Equals(value))
				{
					_failStage = value;
					OnPropertyChanged(nameof(DefaultStage));
					OnPropertyChanged(nameof(FailStage));
				}
			}
		}

		public bool DefaultStage =>
			!SuccessStage
			&& !FailStage;

		/// <summary>
		/// Personal authentication key for working with the MTS API
		/// </summary>
		public string AuthorizationToken
		{
			get => _authorizationToken;
			set
			{
				if (_authorizationToken != value)
				{
					_authorizationToken = value;
					OnPropertyChanged(nameof(AuthorizationToken));
				}
			}
		}

		/// <summary>
		/// Client's unique identification number in the MTS system
		/// </summary>
		public string LocationId
		{
			get => _locationId;
			set
			{
				if (_locationId != value)
				{
					_locationId = value;
					OnPropertyChanged(nameof(LocationId));
				}
			}
		}

		/// <summary>
		/// Configuration constructor
		/// </summary>
		public MtsPremiumConfiguratorModel(IViewManager viewManager)
		{
			_viewManager = viewManager;

			RunLoadingOperation(() =>
			{
				SetDefaultStage();
				AuthorizationToken = PluginContext.MtsConfig.AuthorizationToken;
				LocationId = PluginContext.MtsConfig.LocationId;
			});
		}

		private void SetSuccessStage()
		{
			FailStage = false;
			SuccessStage = true;
		}

		private void SetFailStage()
		{
			FailStage = true;
			SuccessStage = false;
		}

		private void SetDefaultStage()
		{
			FailStage = false;
			SuccessStage = false;
		}

		public void ShowAuthorizationTokenKeyboard()
		{
			try
			{
				AuthorizationToken = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window, "", AuthorizationToken, 64);
				// Any edit returns the view to the default stage, clearing a previous success or
				// failure result.
				SetDefaultStage();
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
		}

		public void ShowLocationIdKeyboard()
		{
			try
			{
				LocationId = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window, "", LocationId, 32);
				SetDefaultStage();
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
		}

		public void Cancel()
		{
			// Closing here writes nothing; only Apply changes PluginContext.MtsConfig.
			ViewModel.Window.Dispatcher.Invoke(() => ViewModel.Window.Close());
		}

		public void Apply()
		{
			RunLoadingOperation(() =>
			{
				try
				{
					//Проверяем валидность введенных данных и наличие связки с serverId
					var newConfig = new Awesome.Iiko.MtsClients.Models.MtsConfig
					{
						Server = PluginContext.MtsConfig.Server,
						AuthorizationToken = AuthorizationToken,
						LocationId = LocationId
					};
					// The candidate config keeps the current Server and uses the entered token and
					// location id, so nothing is stored before the check passes.
					var checker = new Awesome.Iiko.MtsClients.Clients.PremiumClient(newConfig);
					var locationData = checker.GetLocationData(LocationId);
					ViewModel.Window.Dispatcher.Invoke(() =>
					{
						// In RestSharp, Completed only means that a response arrived, so missing
						// Data is checked separately; both cases mark failure.
						if (locationData.ResponseStatus != ResponseStatus.Completed)
						{
							SetFailStage();
							return;
						}

						if (locationData.Data == null)
						{
							SetFailStage();
							return;
						}

						// The confirmation dialog returns true only through its Apply; declining
						// resets to the default stage.
						if (CheckingPointSaleDataView.Generator(locationData.Data.Address).ShowDialog() == true)
						{
							ViewModel.Window.Dispatcher.Invoke(() => ViewModel.Window.WindowState = WindowState.Minimized);

							// A null permission result ends Apply without saving or changing the
							// stage, though the finally block still restores the window.
							if (_viewManager.ShowCheckPermissionPopup("B_ADM", true) == null)
							{
								return;
							}

							PluginContext.MtsConfig.AuthorizationToken = AuthorizationToken;
							PluginContext.MtsConfig.LocationId = LocationId;
							// Saves newConfig, which also carries the Server copied above, after
							// the in-memory config has been updated.
							MtsConfigHelper.Save(newConfig);
							SetSuccessStage();
						}
						else
						{
							SetDefaultStage();
						}
					});
				}
				finally
				{
					// Runs after every outcome, including exceptions, and always maximizes the
					// window, whatever its state was before.
					ViewModel.Window.Dispatcher.Invoke(() => ViewModel.Window.WindowState = WindowState.Maximized);
					ClearLoadingMessage();
				}
			});
		}

		public void ClearingInput()
		{
			try
			{
				// Unlike the keyboard methods, clearing leaves the current stage unchanged.
				AuthorizationToken = string.Empty;
				LocationId = string.Empty;
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}

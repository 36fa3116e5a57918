/*
 * Collects fast keystrokes on a window into a string and hands it to a callback once typing
 * pauses. KeyDown appends each key and starts a timer. The timer's Elapsed handler runs on a pool
 * thread and waits until no key has arrived for the delay, then delivers the buffer and resets it.
 * Both handlers share the buffer and the timestamp under one lock.
 */
using System;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Serilog;
using Timer = System.Timers.Timer;

namespace SailPlayPlugin.App.Wpf.Helpers
{
	public sealed class BarcodeScanner : IDisposable
	{
		private readonly Timer _processBarcodeTimer;
		private readonly Action<string> _processBarcode;
		private string _barcode;
		private readonly object _barcodeLock = new object();
		/// <summary>
		/// Serves both as the timer interval and as the quiet gap required after the last
		/// keystroke.
		/// </summary>
		private readonly TimeSpan _delay = TimeSpan.FromMilliseconds(100);
		private DateTime _lastKeystroke = DateTime.MinValue;

		public BarcodeScanner(Window view, Action<string> processBarcode)
		{
			view.KeyDown += View_KeyDown;
			_processBarcode = processBarcode;
			_processBarcodeTimer = new Timer(_delay.TotalMilliseconds);
			_processBarcodeTimer.Elapsed += Elapsed;
		}

		private void Elapsed(object sender, ElapsedEventArgs e)
		{
			lock (_barcodeLock)
			{
				// Keys still arriving within 100 ms keep the timer running. A code typed as "abc"
				// at scanner speed is therefore sent once, on the first tick after the pause.
				if (DateTime.Now - _lastKeystroke <= _delay)
				{
					return;
				}

				try
				{
					_processBarcodeTimer.Stop();

					if (string.IsNullOrWhiteSpace(_barcode))
					{
						return;
					}

					// Input of one or two characters is dropped, but the finally block still
					// clears it.
					if (_barcode.Length < 3)
					{
						return;
					}

					// The callback runs on the timer thread while the lock is held, so key presses
					// that arrive meanwhile wait until it returns.
					_processBarcode?.Invoke(_barcode);

					Log.Information("Barcode scanned: {Barcode}", _barcode);
				}
				finally
				{
					_barcode = string.Empty;
				}
			}
		}

		private void View_KeyDown(object sender, KeyEventArgs e)
		{
			lock (_barcodeLock)
			{
				_barcode += ConvertKeyToString(e.Key).ToLower();
				_lastKeystroke = DateTime.Now;
				if (_processBarcodeTimer.Enabled == false)
				{
					_processBarcodeTimer.Start();
				}
			}
		}

		public void Dispose()
		{
			if (_processBarcodeTimer != null)
			{
				_processBarcodeTimer.Stop();
				_processBarcodeTimer.Dispose();
			}
		}

		public string ConvertKeyToString(Key key)
		{
			var converter = new KeyConverter();
			switch (key)
			{
				case Key.Space:
					return " ";

				case Key.D0:
				case Key.D1:
				case Key.D2:
				case Key.D3:
				case Key.D4:
				case Key.D5:
				case Key.D6:
				case Key.D7:
				case Key.D8:
				case Key.D9:
				case Key.A:
				case Key.B:
				case Key.C:
				case Key.D:
				case Key.E:
				case Key.F:
				case Key.G:
				case Key.H:
				case Key.I:
				case Key.J:
				case Key.K:
				case Key.L:
				case Key.M:
				case Key.N:
				case Key.O:
				case Key.P:
				case Key.Q:
				case Key.R:
				case Key.S:
				case Key.T:
				case Key.U:
				case Key.V:
				case Key.W:
				case Key.X:
				case Key.Y:
				case Key.Z:
					return converter.ConvertToInvariantString(key);

				case Key.Multiply:
					return "*";
				case Key.Add:
					return "+";
				case Key.Subtract:
					return "-";
				case Key.Decimal:
					return "^";
				case Key.Divide:
					return ":";
				case Key.Oem1:
					return ":";
				case Key.OemPlus:
					return "+";
				case Key.OemComma:
					return ",";
				case Key.OemMinus:
					return "-";
				case Key.OemPeriod:
					return ".";
				case Key.Oem2:
					return "/";
				case Key.Oem3:
					return "~";
				case Key.Oem4:
					return "(";
				case Key.Oem5:
					return "|";
				case Key.Oem6:
					return ")";
				case Key.Oem7:
					return "\"";
				case Key.Oem102:
					return @"\";

				// Keys without a mapping, such as modifiers, add nothing to the buffer.
				default:
					return string.Empty;
			}
		}
	}
}

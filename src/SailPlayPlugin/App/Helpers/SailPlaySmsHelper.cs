using System;
using System.Timers;
using Awesome.Iiko.SailPlayClients.Enums;
using Serilog;

namespace SailPlayPlugin.App.Helpers;

/// <summary>
/// Помощник SailPlay по смс-кодам подтверждения
/// </summary>
public class SailPlaySmsHelper : IDisposable
{
    /// <summary>
    /// Секунд до возможности повторной отправки
    /// </summary>
    private const int ResendDelaySeconds = 60;

    /// <summary>
    /// Генератор кодов
    /// </summary>
    private static readonly Random Random = new Random();

    /// <summary>
    /// Действие при изменении количества оставшихся секунд
    /// </summary>
    private readonly Action<int> _onSecondsLeftChanged;

    /// <summary>
    /// Таймер обратного отсчёта
    /// </summary>
    private readonly Timer _timer;

    /// <summary>
    /// Блокировка
    /// </summary>
    private readonly object _lock = new object();

    /// <summary>
    /// Последний отправленный код
    /// </summary>
    private string _smsCode;

    /// <summary>
    /// Секунд до возможности повторной отправки
    /// </summary>
    private int _secondsLeft;

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="onSecondsLeftChanged">Действие при изменении количества оставшихся секунд</param>
    public SailPlaySmsHelper(Action<int> onSecondsLeftChanged)
    {
        _onSecondsLeftChanged = onSecondsLeftChanged;
        // Ticks once a second. Each tick lowers _secondsLeft by one, so a resend unlocks 60 ticks
        // after a successful send.
        _timer = new Timer(1000);
        _timer.Elapsed += OnTimerElapsed;
    }

    /// <summary>
    /// Отправить гостю новый код (отказ, пока идёт отсчёт)
    /// </summary>
    /// <param name="phone">Телефон</param>
    /// <returns>Отправленный код или null</returns>
    public string SendAndGetSmsCode(string phone)
    {
        lock (_lock)
        {
            // While the countdown runs, no code is sent and null is returned. The lock is released
            // before the network call, so ticks are not held up by a slow send.
            if (_secondsLeft > 0)
            {
                return null;
            }
        }

        string code;
        // The shared Random is not thread-safe, so access is locked.
        lock (Random)
        {
            // Next(10000) gives 0 to 9999, and "D4" pads to four digits. For example, 42 becomes
            // "0042".
            code = Random.Next(10000).ToString("D4");
        }

        var text = string.Format(CultureHelper.GetCultureString("string_sms_code_text"), code);
        var result = PluginContext.SenderClient.SendSms(phone, text)?.Data;
        // A failed send leaves the previous code and countdown untouched.
        if (result?.Status != ResultStatus.Ok)
        {
            Log.Warning("Failed to send the SMS code to {Phone}: {ErrorMessage}", phone, result?.Message);
            return null;
        }

        lock (_lock)
        {
            _smsCode = code;
            // The countdown starts only after a successful send, so a failed send can be retried
            // at once.
            _secondsLeft = ResendDelaySeconds;
            _timer.Start();
        }

        // The callback runs outside the lock: on the caller's thread here, and on a timer thread
        // for ticks.
        _onSecondsLeftChanged?.Invoke(ResendDelaySeconds);
        return code;
    }

    /// <summary>
    /// Проверить код с последним отправленным
    /// </summary>
    /// <param name="code">Введённый код</param>
    /// <returns>Совпадает ли код</returns>
    public bool SmsCodeCheck(string code)
    {
        lock (_lock)
        {
            // The entered code is trimmed and the stored one is not. Before the first successful
            // send nothing matches. The stored code stays valid after the countdown until a new
            // one is sent.
            return _smsCode != null && _smsCode == code?.Trim();
        }
    }

    /// <summary>
    /// Отсчёт секунды
    /// </summary>
    private void OnTimerElapsed(object sender, ElapsedEventArgs e)
    {
        int secondsLeft;
        lock (_lock)
        {
            // Ignores a tick that arrives after the countdown has reached zero.
            if (_secondsLeft <= 0)
            {
                return;
            }

            secondsLeft = --_secondsLeft;
            // The timer stops at zero, so the last callback reports 0.
            if (secondsLeft == 0)
            {
                _timer.Stop();
            }
        }

        _onSecondsLeftChanged?.Invoke(secondsLeft);
    }

    /// <summary>
    /// Утилизация
    /// </summary>
    public void Dispose()
    {
        // Unsubscribed before stopping, so no tick reaches the callback during disposal.
        _timer.Elapsed -= OnTimerElapsed;
        _timer.Stop();
        _timer.Dispose();
    }
}

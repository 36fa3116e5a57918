/*
 * Plug-in settings deserialized from the JSON file next to the assembly. The SailPlay server, pin
 * code and store department values feed the SailPlay client settings.
 */
using SailPlayPlugin.App.Interfaces;

namespace SailPlayPlugin.App.Models;

/// <summary>
/// Настройки плагина
/// </summary>
public class PluginConfig : IPluginConfig
{
    public int PinCode { get; set; }

    public string SailPlayServer { get; set; }

    public bool EnabledChequeProcessor { get; set; }

    public int StoreDepartmentId { get; set; }
    public int StoreDepartmentKey { get; set; }

    public string? UpdateServer { get; set; }

    public bool EnabledMtsPremium { get; set; }
    public bool EnabledBonusWriteOff { get; set; }
    public bool IsEnabledExtendedLogging { get; set; }

    /// <summary>
    /// BarcodeScannedHelper reads this flag only for phone check-ins.
    /// </summary>
    public bool IsEnabledPhoneCheckinSmsVerefication { get; set; }
}

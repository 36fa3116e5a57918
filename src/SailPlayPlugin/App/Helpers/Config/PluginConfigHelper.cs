using System.IO;
using Awesome.Iiko.SailPlayClients.Models;
using Newtonsoft.Json;
using SailPlayPlugin.App.Interfaces;
using SailPlayPlugin.App.Models;

namespace SailPlayPlugin.App.Helpers.Config;

/// <summary>
/// Настройки плагина из файла рядом со сборкой
/// </summary>
public static class PluginConfigHelper
{
    /// <summary>
    /// Имя файла настроек
    /// </summary>
    private const string FileName = "SailPlayPlugin.config.json";

    /// <summary>
    /// Путь к файлу рядом со сборкой плагина
    /// </summary>
    /// <param name="fileName">Имя файла</param>
    /// <returns>Полный путь</returns>
    internal static string GetPath(string fileName)
    {
        // Resolved next to the plugin assembly, not the working directory. If the directory is
        // unknown, the bare file name is used and resolves against the current directory.
        return Path.Combine(Path.GetDirectoryName(typeof(PluginConfigHelper).Assembly.Location) ?? string.Empty, fileName);
    }

    /// <summary>
    /// Загрузить настройки плагина
    /// </summary>
    /// <returns>Настройки</returns>
    public static IPluginConfig Load()
    {
        // Unlike MtsConfigHelper.Load, a missing file throws here, because there are no default
        // settings.
        return JsonConvert.DeserializeObject<PluginConfig>(File.ReadAllText(GetPath(FileName)));
    }

    /// <summary>
    /// Настройки клиентов SailPlay
    /// </summary>
    /// <param name="config">Настройки плагина</param>
    /// <returns>Настройки SailPlay</returns>
    public static SailPlayConfig ToSailPlayConfig(this IPluginConfig config)
    {
        // Copies only the four fields the SailPlay clients need.
        return new SailPlayConfig
        {
            Server = config.SailPlayServer,
            PinCode = config.PinCode,
            StoreDepartmentId = config.StoreDepartmentId,
            StoreDepartmentKey = config.StoreDepartmentKey
        };
    }
}

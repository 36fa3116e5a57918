using System.IO;
using Awesome.Iiko.MtsClients.Interfaces;
using Awesome.Iiko.MtsClients.Models;
using Newtonsoft.Json;

namespace SailPlayPlugin.App.Helpers.Config;

/// <summary>
/// Настройки МТС Премиум из файла рядом со сборкой
/// </summary>
public static class MtsConfigHelper
{
    /// <summary>
    /// Имя файла настроек
    /// </summary>
    private const string FileName = "MtsConfig.json";

    /// <summary>
    /// Загрузить настройки МТС (пустые, если файла нет)
    /// </summary>
    /// <returns>Настройки</returns>
    public static IMtsConfig Load()
    {
        var path = PluginConfigHelper.GetPath(FileName);
        // A missing file yields default settings. A malformed file throws from the deserializer.
        return File.Exists(path) ? JsonConvert.DeserializeObject<MtsConfig>(File.ReadAllText(path)) : new MtsConfig();
    }

    /// <summary>
    /// Сохранить настройки МТС
    /// </summary>
    /// <param name="config">Настройки</param>
    public static void Save(IMtsConfig config)
    {
        // Overwrites the whole file that Load reads.
        File.WriteAllText(PluginConfigHelper.GetPath(FileName), JsonConvert.SerializeObject(config, Formatting.Indented));
    }
}

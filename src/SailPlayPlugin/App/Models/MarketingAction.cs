namespace SailPlayPlugin.App.Models;

/// <summary>
/// Персональная акция гостя
/// </summary>
public class MarketingAction
{
    /// <summary>
    /// Название
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Описание
    /// </summary>
    public string Description { get; set; }
}

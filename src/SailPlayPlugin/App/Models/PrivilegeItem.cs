namespace SailPlayPlugin.App.Models;

/// <summary>
/// Привилегия гостя
/// </summary>
public class PrivilegeItem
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

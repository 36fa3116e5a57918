namespace SailPlayPlugin.App.Models;

/// <summary>
/// Подписка гостя
/// </summary>
public class SubscriptionItem
{
    /// <summary>
    /// Название
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Подписан ли гость
    /// </summary>
    public bool IsSubscribed { get; set; }
}

namespace SailPlayPlugin.App.Models;

/// <summary>
/// Продукт из списков гостя
/// </summary>
public class Product
{
    /// <summary>
    /// Номер продукта в меню iiko
    /// </summary>
    public string Number { get; set; }

    /// <summary>
    /// Название
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Цена
    /// </summary>
    public decimal Price { get; set; }
}

using System;

namespace SailPlayPlugin.App.Models;

/// <summary>
/// Строка истории заказов гостя
/// </summary>
public class OrderHistory
{
    /// <summary>
    /// Номер строки
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// Дата
    /// </summary>
    public DateTime Date { get; set; }

    /// <summary>
    /// Номер заказа
    /// </summary>
    public string OrderNumber { get; set; }

    /// <summary>
    /// Сумма
    /// </summary>
    public decimal Price { get; set; }

    /// <summary>
    /// Списано баллов
    /// </summary>
    public int PointsSpent { get; set; }

    /// <summary>
    /// Начислено баллов
    /// </summary>
    public int PointsEarned { get; set; }
}

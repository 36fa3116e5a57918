using System;

namespace SailPlayPlugin.App.Models;

/// <summary>
/// Строка истории баллов гостя
/// </summary>
public class PointsHistory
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
    /// Баллы
    /// </summary>
    public int Points { get; set; }

    /// <summary>
    /// Описание
    /// </summary>
    public string Description { get; set; }
}

using System;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Serilog;

namespace SailPlayPlugin.App.Extensions;

/// <summary>
/// Данные плагина во внешних данных заказа (JSON)
/// </summary>
public static class OrderExternalDataExtensions
{
    /// <summary>
    /// Записать значение во внешние данные заказа (null удаляет ключ)
    /// </summary>
    /// <param name="order">Заказ</param>
    /// <param name="key">Ключ</param>
    /// <param name="value">Значение</param>
    /// <param name="operationService">Сервис операций</param>
    /// <returns>Обновлённый заказ или null при ошибке</returns>
    public static IOrder? TrySetExternalData<T>(this IOrder order, string key, T value,
        IOperationService? operationService = null)
    {
        try
        {
            // Falls back to PluginContext.Operations when no service is passed.
            var os = operationService ?? PluginContext.Operations;

            // A null value deletes the key, and only if it exists. Clearing an absent key makes no
            // delete call.
            if (value == null)
            {
                if (os.GetOrderExternalData(order, key) != null)
                {
                    os.DeleteOrderExternalData(key, order, PluginContext.Credentials);
                }
            }
            else
            {
                // Values are stored as JSON. For example, 5 becomes "5", true becomes "true", and
                // the string ABC becomes "\"ABC\"".
                os.AddOrderExternalData(key, JsonConvert.SerializeObject(value), order, PluginContext.Credentials);
            }

            // The order is re-read so the caller gets one carrying the new data. A null result
            // from this method means the write failed.
            return os.GetOrderById(order.Id);
        }
        catch (Exception exception)
        {
            Log.Error(exception,
                "An error occurred while setting {Key} of order {OrderNum}:{OrderId}: {ErrorMessage}",
                key,
                order?.Number,
                order?.Id,
                exception.Message);
            return null;
        }
    }

    /// <summary>
    /// Прочитать значение из внешних данных заказа
    /// </summary>
    /// <param name="order">Заказ</param>
    /// <param name="key">Ключ</param>
    /// <returns>Значение или default, если его нет</returns>
    public static T GetExternalData<T>(this IOrder order, string key)
    {
        try
        {
            var json = PluginContext.Operations.GetOrderExternalData(order, key);

            // default is null for reference and nullable types, 0 for int and false for bool. That
            // is why callers read int? or bool? and apply their own fallback.
            return json == null ? default : JsonConvert.DeserializeObject<T>(json);
        }
        catch (Exception exception)
        {
            Log.Error(exception,
                "An error occurred while reading {Key} of order {OrderNum}:{OrderId}: {ErrorMessage}",
                key,
                order?.Number,
                order?.Id,
                exception.Message);
            // A read or parse failure looks the same to callers as a missing value.
            return default;
        }
    }
}

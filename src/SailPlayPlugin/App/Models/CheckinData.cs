using Awesome.Iiko.SailPlayClients.Models;

namespace SailPlayPlugin.App.Models;

/// <summary>
/// Данные чекина гостя в заказе
/// </summary>
public class CheckinData
{
    /// <summary>
    /// Телефон гостя
    /// </summary>
    public string UserPhone { get; set; }

    /// <summary>
    /// Номер карты гостя
    /// </summary>
    public string OriginId { get; set; }

    /// <summary>
    /// Имя
    /// </summary>
    public string FirstName { get; set; }

    /// <summary>
    /// Фамилия
    /// </summary>
    public string LastName { get; set; }

    /// <summary>
    /// Отчество
    /// </summary>
    public string MiddleName { get; set; }

    /// <summary>
    /// Требуется ли подтверждение по смс (списание баллов)
    /// </summary>
    public bool IsSmsVerificationRequired { get; set; }

    /// <summary>
    /// Данные чекина из данных пользователя SailPlay
    /// </summary>
    /// <param name="user">Пользователь SailPlay</param>
    /// <param name="smsVerificationRequired">Требуется ли подтверждение по смс</param>
    /// <returns>Данные чекина или null</returns>
    public static CheckinData Parse(UserInfo user, bool smsVerificationRequired)
    {
        // A null user yields null. Passed to SetCheckinData, that deletes the stored checkin.
        if (user == null)
        {
            return null;
        }

        // Serialized to JSON in the order external data, so these property names are the stored
        // format. Renaming one leaves existing values unread.
        return new CheckinData
        {
            UserPhone = user.Phone,
            OriginId = user.OriginUserId,
            FirstName = user.FirstName,
            LastName = user.LastName,
            MiddleName = user.MiddleName,
            IsSmsVerificationRequired = smsVerificationRequired
        };
    }
}

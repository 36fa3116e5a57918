/*
 * Holds fixed keys and display names for the SailPlay discount and payment systems, plus the pin
 * that the DI module uses to authenticate with the host.
 */
namespace SailPlayPlugin;

public static class Consts
{
    public const string SailPlayDiscountSystemKey = "sailplay discount";
    public const string SailPlayDiscountSystemName = "SailPlay discount";

    public const string SailPlaySystemKey = "sailplaypay";
    public const string SailPlaySystemName = "SailPlay Pay";

    public const string IikoUserPin = "YOUR_IIKO_USER_PIN";
}

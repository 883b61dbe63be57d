/*
 * Defines wheel reward tiers from Cheap to FristPrize, and reward types ending in Other and None.
 */
namespace TelneDor.Services.Wheel
{

    public enum WheelLevel
    {
        Cheap,
        Medium,
        Rich,
        FristPrize
    }

    public enum WheelType
    {
        SoftCurrency,
        HardCurrency,
        Energy,
        ExtraSpin,
        Weapon,
        Other,
        None,
    }


}

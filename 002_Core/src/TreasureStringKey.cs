/// <summary>
/// Keys for treasure text strings with fixed contiguous values 0 to 19. Total and Usable share
/// names with ProfileStringKey but hold different numbers.
/// </summary>
public enum TreasureStringKey
{
    Subscribe = 0,
    TotTresHunted = 1,
    DaylyMax = 2,
    NextAvailable = 3,
    MidSubText = 4,
    PrePopupTitle = 5,
    YesSubscribe = 6,
    MaybeLater = 7,
    Congratulations = 8,
    StartHunting = 9,
    Plan = 10,
    SubExpiration = 11,
    TresHunted = 12,
    TresHuntedToday = 13,
    FreeMax = 14,
    Now = 15,
    Days = 16,
    ReferredFriends = 17,
    Total = 18,
    Usable = 19,
}

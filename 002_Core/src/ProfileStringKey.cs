/// <summary>
/// Keys for profile text strings, numbered in groups by tens, with gaps between related groups.
/// Unity serializes enum fields by their integer value, so these explicit numbers keep stored keys
/// matching when members are added.
/// </summary>
public enum ProfileStringKey
{
    WalletID_TAG = 0,
    WalletConnect = 1,
    ProfileID_TAG = 2,
    CheckingWallet = 3,
    ConnectUsingWallet = 4,
    CompleteYourAccount = 20,
    OVERAccount = 21,
    ConnectSocialProfiles = 22,
    InviteYourFriends = 30,
    Total = 31,
    Usable = 32,
    InviteFrends = 33,
    StartPairingWarningTitle = 40,
    StartPairingWarningText = 41,
    PairingWarning_AccountsAlreadyPaired = 42,
    PairingWarning_TooManyPairedAccounts = 43,
    Token_Managed = 50,
    Token_ETH = 51,
    Token_BSC = 52,
    Token_Polygon = 53,
    Token_Treasure = 54,
    Token_StakingCredits = 55,
    Token_StakingRewards = 56,
}

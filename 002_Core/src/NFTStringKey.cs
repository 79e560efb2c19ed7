/*
 * Keys for NFT texts, numbered implicitly from zero, so inserting a member shifts every later
 * value.
 */
using UnityEngine;

public enum NFTStringKey {
    NFTErrorDownloading,
    NoNFTAvaible,
    PreviewNFTAvaible,
    OpenInAr,
    SelderexNTFWatermark,
    UnsupportedExtensionNft,
    NFTInstructions1,
    MyNFT,
    NFTInstructions2,
    NFTAnimationsListTitle,
    NFTNoAnimationsFound,
    TapToControlNFT,
    LoadingNFT,
    NoWalletSoNoNFT,
}

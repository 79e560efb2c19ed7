using System;

/// <summary>
/// One NFT's details as the api/v1/user/nft reply gives them (filled by NFTSingleAsker), plus the
/// flags EnvironmentNFTCreator derives from its address, id and metadata.
/// </summary>
[Serializable]
public class NFTSingle
{
    public string uuid;
    public string file_public_name;
    public string file_url;
    public string file_name;
    public string file_extension;
    public string file_extension_mime;
    public string file_content_type;
    public string thumbnail_url;
    public string status;
    public string created_at;
    public string nft_asset_address;
    public string nft_id;

    public string metadata_order;
    public string metadata_value;
    public string metadata_max_value;
    public string metadata_trait_type;
    public string metadata_trait_count;
    public string metadata_display_type;

    public bool isTheSandbox;
    public bool isCryptoWalkers;
    public string cryptoWalkersType;
}

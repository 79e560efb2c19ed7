/*
 * Downloads language XML files into Languages under the persistent data path, with one folder per
 * brand and language.
 */
using UnityEngine;

public class XMLLangAssetDownloader : SelderexDownloader
{
    protected void Awake()
    {
        baseFolderName = "Languages";
        fileExtension = ".xml";
    }

    public override string BasePath => Application.persistentDataPath;

    public void Initialize(Language language, BrandBuild brand, string url)
    {
        // Example: Language.En gives the folder id "<brand>/En" and the file "en", so the file
        // lands at Languages/<brand>/En/en.xml.
        var fileFolderId = brand + "/" + language;
        var fileName = language.ToString().ToLower();
        Initialize(fileFolderId, fileName, url);
    }
}

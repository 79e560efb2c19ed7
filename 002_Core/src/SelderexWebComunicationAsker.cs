using UnityEngine;

public class SelderexWebComunicationAsker : BrandedWebComunicationAsker
{
    /// <summary>
    /// Both entry points pin this asker to the SELDEREX service and lock it, whatever brand is
    /// passed.
    /// </summary>
    public override void SetSelderexDefautUrls()
    {
        serverService = ServerService.SELDEREX;
        lockServerService = true;
        base.SetSelderexDefautUrls();
    }
    public override void UpdateBrandConfiguration(BrandBuild brandBuild)
    {
        serverService = ServerService.SELDEREX;
        lockServerService = true;
    }
}

/*
 * Keeps the first instance as a persistent singleton in mainSelderexGeneral and destroys later
 * ones. base.Awake runs before the check, so it also runs on duplicates.
 */
using UnityEngine;

public class SelderexLoadableObjectsManager : LoadableObjectsManager
{
    public static SelderexLoadableObjectsManager mainSelderexGeneral;

    protected void Awake()
    {
        base.Awake();
        if (mainSelderexGeneral == null)
        {
            mainSelderexGeneral = this;
            transform.SetParent(null);
            DontDestroyOnLoad(this);
        }
        else
        {
            //If Main is not this delete yourself
            Destroy(gameObject);
            return;
        }
    }
}

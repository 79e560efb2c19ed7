/*
 * TrackableManager that makes itself main on each enable; MainFake returns main only while it is
 * of this type, and null otherwise.
 */
using UnityEngine;

public class FakeTrackableManager : TrackableManager
{

    public static FakeTrackableManager MainFake
    {
        get
        {
            if(main as FakeTrackableManager != null)
            {
                return (main as FakeTrackableManager);
            }
            return null;
        }
    }
    #region UnityMethods

    private void Awake()
    {
    }

    private void OnEnable()
    {
        main = this;
    }
    #endregion

}

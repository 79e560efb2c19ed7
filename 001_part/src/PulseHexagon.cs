using UnityEngine;


/// <summary>
/// Drives a pulse by animating the material's "_Range" from start to end along animationCurve, and
/// recentres the effect on a target while the curve is near zero.
/// </summary>
public class PulseHexagon : MonoBehaviour
{
    /// <summary>Provide reference to the MeshFilter in the inspector.</summary>
    public MeshFilter meshFilter;
    
    /// <summary>Speed of the animation.</summary>
    public float speed = 0.5f;
    /// <summary>Start value of the "_Range" variable.</summary>
    public float start = -1f;
    /// <summary>End value of the "_Range" variable.</summary>
    public float end = 24f;
    /// <summary>Opacity value.</summary>
    private float opacity = 0.5f;
    public float Speed
    {
        get
        {
            return speed;
        }
        set
        {
            speed = value;
        }
    }
    
    public float Opacity
    {
        get
        {
            return opacity;
        }
        set
        {
            opacity = value;
        }
    }

    [SerializeField] private Material material;
    [SerializeField] private Transform targetToFollow;

    /// <summary>Animation curve of the animation movement.</summary>
    public AnimationCurve animationCurve;
    /// <summary>This holds the animation interpolation value.</summary>
    private float animationTime;
    /// <summary>This holds the evaluated animation curve value.</summary>
    private float evaluatedTime;

    /// <summary>Holds a delayed start time.</summary>
    public float startDelay;

    /// <summary>
    /// Accessing Renderer.material gives this object its own material instance, so the shader
    /// values set here do not change other renderers sharing the asset.
    /// </summary>
    private void Start()
    {
        //Get the material reference
        material = GetComponent<Renderer>().material;
        //Follow the AR camera when no target is assigned.
        if(ArManager.main != null && targetToFollow == null)
        {
            targetToFollow = ArManager.main.ArCamera.transform;
        }
        // With a delay, the object stays inactive and Update does not run until StartPulse is
        // invoked; Invoke still fires on an inactive object because the component itself is not
        // destroyed.
        if (startDelay > 0)
        {
            //Execute delayed start.
            Invoke("StartPulse", startDelay);
            
            //Disable: Update() and the game object.
            enabled = false;
            gameObject.SetActive(false);
        }
    }

    protected void StartPulse()
    {
        // The Equals(null) check catches a Unity object that has been destroyed but whose C#
        // reference is still non-null.
        if (gameObject != null && !gameObject.Equals(null))
        {
            //Enable: Update() and the game object.
            enabled = true;
            gameObject.SetActive(true);
        }
    }

    public void SetTargetToFollow(Transform targetToFollow)
    {
        this.targetToFollow = targetToFollow;
    }
    
    /// <summary>Update the Shader variables each frame.</summary>
    void Update()
    {
        //Animate the shader based on the given animation curve.
        Animate();
        // The centre only moves while the curve value is below 0.01, so a pulse that is already
        // expanding does not jump with the target.
        if (targetToFollow != null && evaluatedTime < 0.01f)
        {
            //Update the material UV coordinates based on the target position.
            material.SetVector("_UvCoordinates", new Vector4(targetToFollow.position.x, targetToFollow.position.z, 0, 0));
        }
    }

    /// <summary>Evaluate the animation curve and create pulse.</summary>
    void Animate()
    {
        //Iterate the animationTime by the speed.
        animationTime += Time.deltaTime * speed;
        //Evaluate the animation curve at the animationTime position.
        evaluatedTime = animationCurve.Evaluate(animationTime);
        //Fade the material range based on the evaluated curve value.
        material.SetFloat("_Range", Mathf.Lerp(start, end, evaluatedTime));
    }
    
}

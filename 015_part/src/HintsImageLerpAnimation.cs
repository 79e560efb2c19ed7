/*
 * Moves a hint image back and forth along one axis without end, driven by an ease-in-out curve
 * that ping-pongs. Start sets the movement range from the rect's size, and Update advances time
 * each frame.
 */
using UnityEngine;

public enum AnimationDirection
{
    horizontal, vertical
}

public class HintsImageLerpAnimation : MonoBehaviour
{
    public RectTransform imageRectTransform;
    public AnimationDirection animationDirection;
    public AnimationCurve animationCurve;
    public float speed = 0.75f;

    float animationTime = 0f;

    Vector2 startPoint, endPoint;

    void OnValidate()
    {
        imageRectTransform = GetComponent<RectTransform>();
        // Runs on every inspector change, so any curve edited by hand is replaced with this one.
        animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        animationCurve.preWrapMode = WrapMode.PingPong;
        animationCurve.postWrapMode = WrapMode.PingPong;
    }

    void Start()
    {
        switch (animationDirection)
        {
            case AnimationDirection.horizontal:
                // With a width of 200, the image moves between -50 and 50 around its anchor.
                startPoint = new Vector2(-imageRectTransform.rect.width / 4f, 0f);
                endPoint = new Vector2(imageRectTransform.rect.width / 4f, 0f);
                break;
            case AnimationDirection.vertical:
                startPoint = Vector2.zero;
                endPoint = new Vector2(0f, imageRectTransform.rect.height / 4f);
                break;

        }
    }
    
    void Update()
    {
        AnimateImage();
    }

    void AnimateImage()
    {
        // Time grows without bound; the ping-pong wrap maps it back into 0 to 1. At speed 0.75,
        // one pass takes about 1.33 seconds.
        animationTime += Time.deltaTime * speed;
        imageRectTransform.anchoredPosition = Vector2.Lerp(startPoint, endPoint, animationCurve.Evaluate(animationTime));
    }   
}

using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Two fingers zoom the object by the change of their distance and move it with their midpoint,
/// within the screen's world corner ScreenSize. A tap on the object calls onClick, not while zooming.
/// </summary>
public class PinchToZoom : MonoBehaviour, IPointerClickHandler
{
    public static bool zooming;
    public Vector3 ScreenSize;
    public Action onClick;
    private float lastDistance;
    private Vector3 lastMiddle;

    void Update()
    {
        if (Input.touchCount < 2)
        {
            zooming = false;
            return;
        }
        Vector3 a = touchPoint(0);
        Vector3 b = touchPoint(1);
        float distance = (a - b).magnitude;
        Vector3 middle = (a + b) / 2;
        if (zooming)
        {
            transform.localScale = transform.localScale * (distance / lastDistance);
            Vector3 pos = transform.position + middle - lastMiddle;
            pos.x = Math.Max(-ScreenSize.x, Math.Min(ScreenSize.x, pos.x));
            pos.y = Math.Max(-ScreenSize.y, Math.Min(ScreenSize.y, pos.y));
            transform.position = pos;
        }
        zooming = true;
        lastDistance = distance;
        lastMiddle = middle;
    }

    private Vector3 touchPoint(int i)
    {
        Vector2 p = Input.GetTouch(i).position;
        return Camera.allCameras[0].ScreenToWorldPoint(new Vector3(p.x, p.y, 100));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!zooming && onClick != null)
            onClick();
    }
}

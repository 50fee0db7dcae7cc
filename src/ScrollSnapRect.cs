/*
 * Drags a row of pages sideways and snaps it to one page. OnBeginDrag stops any slide and records
 * the offset between the content and the pointer, OnDrag keeps that offset as the pointer moves,
 * and OnEndDrag rounds to the nearest page, clamps it, and calls LerpToPage, whose slide Update
 * then eases in. The pages are laid out again at each SetPage or LerpToPage, and the page width is
 * this object's own width.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Pages are the content's children, in a row one page width apart. Dragging the content snaps it
/// to the nearest page; the icons under the sibling iconselection show the selected page.
/// </summary>
public class ScrollSnapRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int _currentPage;
    public float decelerationRate = 10;
    public Color selectedPage;
    public Color unselectedPage;
    private bool lerp;
    private float dragOffset;

    private Transform content
    {
        get { return transform.GetChild(0); }
    }

    private float pageWidth
    {
        get { return GetComponent<RectTransform>().sizeDelta.x; }
    }

    private void setPagePositions()
    {
        for (int i = 0; i < content.childCount; i++)
            content.GetChild(i).localPosition = new Vector3(i * pageWidth, 0, 0);
    }

    public void SetPage(int page)
    {
        setPagePositions();
        _currentPage = page;
        lerp = false;
        // SetPage jumps with no slide and leaves the icons untouched; only LerpToPage recolours
        // them.
        content.localPosition = new Vector3(-page * pageWidth, 0, 0);
    }

    /// <summary>
    /// Slides to the page; each frame covers decelerationRate / 30 of what is left.
    /// </summary>
    public void LerpToPage(int page)
    {
        setPagePositions();
        _currentPage = page;
        lerp = true;
        SetPageSelection(page);
    }

    public void SetPageSelection(int page, bool anim = true)
    {
        Transform icons = transform.parent.Find("iconselection");
        for (int i = 0; i < icons.childCount; i++)
            icons.GetChild(i).GetComponent<Image>().color = i == page ? selectedPage : unselectedPage;
    }

    void Update()
    {
        if (!lerp)
            return;
        Vector3 target = new Vector3(-_currentPage * pageWidth, 0, 0);
        // Math.Min caps each step at the whole gap, so a long frame cannot overshoot the page.
        content.localPosition = content.localPosition + (target - content.localPosition) * Math.Min(1, decelerationRate * Time.deltaTime);
        // Once within a quarter unit, the content snaps exactly to the page and the slide stops.
        if ((target - content.localPosition).magnitude < 0.25f)
        {
            content.localPosition = target;
            lerp = false;
        }
    }

    private float pointerX(PointerEventData eventData)
    {
        Vector3 world = Camera.allCameras[0].ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 100));
        // The pointer is taken into this object's local space, the same space as the content's
        // local x.
        return transform.InverseTransformPoint(world).x;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        lerp = false;
        // Storing the offset lets the content follow the pointer from wherever it was grabbed,
        // with no jump.
        dragOffset = content.localPosition.x - pointerX(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        content.localPosition = new Vector3(dragOffset + pointerX(eventData), 0, 0);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // With a width of 1400 and the content at x = -2200, round(1.57) gives page 2. A drag past
        // either end is clamped to 0 or childCount - 1.
        int page = (int)Math.Round(-content.localPosition.x / pageWidth);
        LerpToPage(Math.Max(0, Math.Min(content.childCount - 1, page)));
    }
}

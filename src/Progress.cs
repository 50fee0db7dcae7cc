using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of cells, one per step. The first n cells selected take the done colour and their picto.
/// </summary>
public class Progress : MonoBehaviour
{
    private List<Image> cells = new List<Image>();
    private List<string> pictos;
    private Color doneColor;
    private Color todoColor;

    /// <summary>
    /// pictos is read at each select, so it can be filled as the game goes. With listenIn, tapping
    /// cell i replays listenIn[i].
    /// </summary>
    public void init(int count, Color _doneColor, Color _todoColor, float size, List<string> _pictos = null, List<string> listenIn = null)
    {
        doneColor = _doneColor;
        todoColor = _todoColor;
        pictos = _pictos;
        for (int i = 0; i < count; i++)
        {
            Image cell = new GameObject("cell" + i).AddComponent<Image>();
            cell.transform.SetParent(transform, false);
            cell.transform.localPosition = new Vector3((i - (count - 1) / 2f) * size * 1.5f, 0);
            cell.rectTransform.sizeDelta = new Vector2(size, size);
            cell.color = todoColor;
            Image picto = new GameObject("picto").AddComponent<Image>();
            picto.transform.SetParent(cell.transform, false);
            picto.rectTransform.sizeDelta = new Vector2(size, size);
            picto.raycastTarget = false;
            picto.gameObject.SetActive(false);
            if (listenIn != null)
                SimpleUiButton.CreateComponent(cell.gameObject, listenIn[i], Selectable.Transition.ColorTint).onClick = listen;
            cells.Add(cell);
        }
    }

    private void listen(object son)
    {
        ClipSonArray.create(new List<string> { (string)son });
    }

    public void select(int n)
    {
        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].color = i < n ? doneColor : todoColor;
            GameObject picto = cells[i].transform.Find("picto").gameObject;
            picto.SetActive(i < n && pictos != null && i < pictos.Count);
            if (picto.activeSelf)
                picto.GetComponent<Image>().sprite = Resources.Load<Sprite>(pictos[i]);
        }
    }
}

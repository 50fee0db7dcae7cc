/*
 * Shrinks the RectTransform to one fifteenth of its size at start, then eases it back to full
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimMask : MonoBehaviour {

  // Use this for initialization
  void Start () {
		Vector2 finalSize = GetComponent<RectTransform>().sizeDelta;
		GetComponent<RectTransform>().sizeDelta = finalSize / 15;
		LeanTween.size(GetComponent<RectTransform>(), finalSize, 0.4f).setEaseOutQuad().setDelay(0.15f);
  }
}

/*
 * Runs a spot-the-intruders game in which every child of mask/puzzlefull/intruders is a target.
 * Pressing one adds its picto to a list and advances the progress bar. It also removes its button
 * and twists and fades it out, then hides it, and plays praise. After the last one is found, an
 * end sequence plays and a delegate posts ReturnToMenu. Clicking the background only plays the
 * error sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Intruder : SceneBase {
  private GameObject intruders;
  private int numFound;
  private Progress progressBar;
  private List<string> pictos;
  // Use this for initialization
  void Start () {
		SceneInited();
		InitObservers();
    initGame();
  }
  
  private void initGame() {
    numFound = 0;
		instruction = new List<string> {
		  "intruders_instruction"
    };

		ClipSonArray.create(new List<string> {
		  "intruders_title",
      "delay1",
      "intruders_instruction"
      });
    intruders = transform.Find("mask").Find("puzzlefull").Find("intruders").gameObject;
    
    for (int i = 0; i < intruders.transform.childCount; i++){
      GameObject child = intruders.transform.GetChild(i).gameObject;
      SimpleUiButton.CreateComponent(child, child, Selectable.Transition.None).onBtDown = onDownIntruder;
    }

    
    transform.Find("mask").Find("puzzlefull").GetComponent<PinchToZoom>().onClick = onDownPuzzle;

    progressBar = this.transform.Find("progressBar").GetComponent<Progress>();
    pictos = new List<string>();
    // The picto list starts empty and onDownIntruder appends one entry per intruder found.
    progressBar.init(intruders.transform.childCount, new Color32(162, 198, 23, 255), new Color32(223, 236, 178, 255), 40, pictos);
  }

  private void onDownPuzzle() {
    onDownWrong("puzzle");
  }
  
  private void onDownIntruder(object intruder) {
    numFound++;
    pictos.Add("pictos_" + ((GameObject)intruder).name);
    progressBar.select(numFound);
    // Removing the button inside the handler stops a second press on the same intruder from
    // counting again.
    Destroy(((GameObject)intruder).GetComponent<SimpleUiButton>());
    Destroy(((GameObject)intruder).GetComponent<Button>());
    _2dxFX_Twist twist = ((GameObject)intruder).AddComponent<_2dxFX_Twist>();
    // Distortion rises from 0 to 1 over 0.5 seconds.
    LeanTween.value((GameObject)intruder, delegate(float value){
      twist.Distortion = value;
    }, 0, 1, 0.5f).setOnComplete(delegate() {
      LeanTween.value((GameObject)intruder, delegate(float value){
        // The second tween runs the value from 1 to 0, so distortion goes from 1 to 2 while alpha
        // fades to 0 over 0.3 seconds.
        twist.Distortion = 2 - value;
        twist._Alpha = value;
      }, 1, 0, 0.3f).setOnComplete(delegate(){
        ((GameObject)intruder).SetActive(false);
      });
    });

    pouf(Vector3.zero, true);
    if (numFound >= intruders.transform.childCount){
      ClipSonArray cs = ClipSonArray.create(new List<string> {"delay0.5", SoundsUtils.randomBravo(), "intruders_end", "evenement"});
      // The delegate attached to the end sequence posts ReturnToMenu.
      cs.evenement = delegate(string evt) {
        NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.ReturnToMenu);
      };
    } else {
      ClipSonArray.create(new List<string> {"delay0.5", SoundsUtils.randomBravo()});
    }
  }

  private void onDownWrong(object info) {
    sfx("bad1");
  }
}

/*
 * Runs a find-the-object game over the children of mask/puzzlefull/findme_tofind. Start picks up
 * to six of those children in an order set by the Shuffle extension, builds the progress bar's
 * picto names and plays the title and instruction. When that audio ends, initGame makes each
 * chosen child a button and hooks background clicks. Each question plays the target's sound, and
 * testAnswer compares the tapped name with it. A correct tap plays feedback, and nextQuestion runs
 * once that audio ends. The listening flag blocks taps meanwhile, and passing the last question
 * posts ReturnToMenu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FindMe : SceneBase {
  private List<string> questions;
  private int indexQuestion;
  private GameObject toFind;
  private int maxQuestions = 6;
  public string prefix = "findme_";
  private Progress progressBar;
  private List<string> pictos;
  private List<int> indexes;
  public bool listenAgain;
  private Transform puzzlefull;
  private bool listening;

  public void Start() {
		SceneInited();
		InitObservers();
		questions = new List<string>();
    puzzlefull = this.transform.Find("mask").Find("puzzlefull");
		toFind = puzzlefull.Find(prefix + "tofind").gameObject;

		ClipSonArray cs = ClipSonArray.create(new List<string> {
		  prefix + "title",
      "delay1",
      prefix + "instruction",
    });
    cs.finSon = initGame;

    pictos = new List<string>();
    indexes = new List<int>();
    // Caps the question count at the number of children, e.g. four children give four questions,
    // so indexes[i] below stays in range.
    maxQuestions = Mathf.Min(toFind.transform.childCount, maxQuestions);
    for (int i = 0; i < toFind.transform.childCount; i++){
		  indexes.Add(i);
    }
    indexes.Shuffle(5);

    List<string> listenIn = null;
    for (int i = 0; i < maxQuestions; i++){
		  // The picto name drops "$fx", but the listen-again sound name below keeps the raw child
		  // name.
		  pictos.Add("pictos_" + toFind.transform.GetChild(indexes[i]).name.Replace("$fx", string.Empty));

      if (listenAgain){
        if (listenIn == null){
          listenIn = new List<string>();
        }
		    listenIn.Add(prefix + toFind.transform.GetChild(indexes[i]).name);
      }
    }
    progressBar = this.transform.Find("progressBar").GetComponent<Progress>();
    progressBar.init(maxQuestions, GameData.colorNormal, GameData.colorLight, 40, pictos, listenIn);
  }

  private void initGame() {
    for (int i = 0; i < maxQuestions; i++){
		  Transform elem = toFind.transform.GetChild(indexes[i]);
      questions.Add(elem.name);
      SimpleUiButton.CreateComponent(elem.gameObject, elem.name, Selectable.Transition.None).onBtUp = testAnswer;
    }

    initQuestion();
    PinchToZoom pinch = puzzlefull.GetComponent<PinchToZoom>();
    pinch.onClick = clickBackground;
  }

  private void initQuestion() {
    if (indexQuestion >= questions.Count){
      NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.ReturnToMenu);
      return;
    }

    // Reopens input that a previous correct answer closed.
    listening = false;
    instruction = new List<string> {
      prefix + questions[indexQuestion]
    };

    ClipSonArray.create(new List<string> { prefix + questions[indexQuestion] });
  }

  private void nextQuestion() {
    indexQuestion++;
    initQuestion();
  }

  private void clickBackground() {
    // "background" is compared like a child name, so it lands in the wrong-answer branch unless a
    // child carries that name.
    testAnswer("background");
  }

  private void testAnswer(object _name) {
    if (listening){
      return;
    }

    if ((string)_name == questions[indexQuestion]){
      pouf(Vector3.zero, true);

      ClipSon.killSFX(true);

      // The index is zero-based, so the first correct answer marks step 1.
      progressBar.select(indexQuestion + 1);

      List<string> sons = new List<string> { prefix + ((string)_name).Replace("$fx", string.Empty) + "_ok"};
     // After the last question nextQuestion pushes the index to questions.Count, and initQuestion
     // then returns to the menu.
     if (indexQuestion < questions.Count - 1){
       sons.Add(prefix + "next");
     } else{
       sons.Add(prefix + "end");
     }
     ClipSonArray cs = ClipSonArray.create(sons);
      cs.finSon = nextQuestion;
      
      listening = true;

    } else {
      sfx("bad1");
    }
  }
  // Update is called once per frame
  void Update () {

  }
}

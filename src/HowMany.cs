/*
 * Runs a counting game. Start turns each child group of howmany_prefab into a question holding the
 * group's name as its sound and its child count as the answer. It keeps up to six questions and
 * creates ten number buttons labelled 1 to 10. Each question shows one group with invisible
 * circles; tapping a circle reveals it once, and tapping a number checks the count. A correct
 * answer plays praise, then animCircles reveals the circles left to right while saying each
 * number. It then moves on, and after the last question it plays the end sound and posts
 * ReturnToMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HowMany : SceneBase {
  private List<JSONObject> questions;
  private int indexQuestion;
  private int maxQuestions = 6;
  private string prefix = "howmany_";
  private Transform score;
  private bool listening = true;
  private GameObject circles;
  private Transform selectedCircles;
  private int count;
  // Use this for initialization
  void Start () {
		SceneInited();
		InitObservers();
    selectedCircles = null;
    circles = transform.Find("mask").Find("puzzlefull").Find("howmany_prefab").gameObject;
    questions = JSONObject.Create("[]").list;
    for (int i = 0; i < circles.transform.childCount; i++){
       // A child named "bird" with three children gives {"snd": "bird", "n":3}.
       questions.Add(JSONObject.Create("{\"snd\": \"" + circles.transform.GetChild(i).name + "\", \"n\":" + circles.transform.GetChild(i).childCount + "}"));
     }
    // Reads the tenth child, so the prefab needs at least ten children to get past this line.
    trace(questions.Count, JSONObject.Create("{\"snd\": \"" + circles.transform.GetChild(9).name + "\", \"n\":" + circles.transform.GetChild(9).childCount + "}"));
    maxQuestions = Mathf.Min(maxQuestions, questions.Count);
     questions.Shuffle(5);
     
    ClipSonArray cs = ClipSonArray.create(new List<string> {
		  prefix + "title",
      "delay1",
    });
    cs.finSon = initGame;

  


    // The first pass labels the existing template. Later passes clone it into the same parent, and
    // each button hands its number to testAnswer.
    for (int i = 0; i < 10; i++){
      GameObject num = transform.Find("numbers").GetChild(0).gameObject;
      if (i > 0){
        num = GameObject.Instantiate(num, transform.Find("numbers"));
      }
      num.GetComponentInChildren<Text>().text = "" + (i + 1);
      SimpleUiButton.CreateComponent(num, i + 1, Selectable.Transition.Animation).onClick = testAnswer;
    }

    score = transform.Find("score");
    score.GetComponent<Progress>().init(maxQuestions, new Color32(162, 198, 23, 255), new Color32(223, 236, 178, 255), 40);
  }

  private void initGame() {
    initQuestion();
  }
  void initQuestion() {
    // Compared with maxQuestions, not questions.Count, so only the first maxQuestions shuffled
    // entries are ever asked.
    if (indexQuestion >= maxQuestions){
      NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.ReturnToMenu);
      return;
    }

    if (selectedCircles != null){
      selectedCircles.gameObject.SetActive(false);
    }
    // The lookup is by name; if nothing matches, no circles show but the question sound still
    // plays.
    selectedCircles = circles.transform.Find(questions[indexQuestion]["snd"].str);
    
    count = 0;

    if (selectedCircles != null){
      selectedCircles.gameObject.SetActive(true);
      for (int i = 0; i < selectedCircles.childCount; i++){
        // Alpha 0 hides the circle while it stays clickable; countItem restores it to opaque.
        selectedCircles.GetChild(i).gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        SimpleUiButton.CreateComponent(selectedCircles.GetChild(i).gameObject, selectedCircles.GetChild(i).gameObject, Selectable.Transition.ColorTint).onClick = countItem;
      }
    }
    
    listening = false;
    instruction = new List<string> {
      prefix + questions[indexQuestion]["snd"].str
    };

    ClipSonArray.create(new List<string> { prefix + questions[indexQuestion]["snd"].str });
  }

  private void countItem(object _item) {
    if (listening){
      return;
    }
    
    count++;
    GameObject gm = (GameObject)_item;
    // Removing the button parts and raycast target lets each circle be counted only once.
    Destroy(gm.GetComponent<Button>());
    Destroy(gm.GetComponent<SimpleUiButton>());
    gm.GetComponent<Image>().raycastTarget = false;
    gm.GetComponent<Image>().color = new Color(1, 1, 1);
    pouf(Vector3.zero, true);
  }

  private void nextQuestion() {
    indexQuestion++;
    initQuestion();
  }

  private void testAnswer(object num) {
    if (listening){
      return;
    }

    // The boxed int from the number button is compared with the JSON number, e.g. button 3 matches
    // "n":3.
    if ((int)num == questions[indexQuestion]["n"].n){
      pouf(Vector3.zero, true);

      score.GetComponent<Progress>().select(indexQuestion + 1);

      List<string> sons = new List<string> { "num" + num, "delay0.3", SoundsUtils.randomBravo()};
      ClipSonArray cs = ClipSonArray.create(sons);
      cs.finSon = startAnimCircles;
      
      // Blocks both circle taps and number answers until the next initQuestion resets the flag.
      listening = true;

    } else {
      sfx("bad1");
      List<string> sons = new List<string> { "num" + num, "delay0.1", SoundsUtils.randomLoose()};
      ClipSonArray.create(sons);
    }
  }

  private void startAnimCircles() {
    StartCoroutine(animCircles());
  }

  private IEnumerator animCircles() {
    yield return new WaitForEndOfFrame();
    if (selectedCircles != null){
      selectedCircles.gameObject.SetActive(true);

      List<GameObject> listCircles = new List<GameObject>();
      for (int i = 0; i < selectedCircles.childCount; i++){
        listCircles.Add(selectedCircles.GetChild(i).gameObject);
      }

      // Sorting by x makes the spoken count run from left to right.
      listCircles.Sort(delegate(GameObject a, GameObject b) {
        Debug.Log("aaa " + (a.transform.localPosition.x > b.transform.localPosition.x));
        if (a.transform.localPosition.x > b.transform.localPosition.x){
          return 1;
        } else if (a.transform.localPosition.x < b.transform.localPosition.x){
          return -1;
        }
        return 0;
      });

      for (int i = 0; i < listCircles.Count; i++){
        // Every circle becomes opaque here, even ones the player never tapped, and each one is
        // followed by a 1.3 second pause.
        listCircles[i].AddComponent<Blink>().blink(1);
        listCircles[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);
        List<string> sons = new List<string> { "num" + (i + 1)};
        ClipSonArray.create(sons);
        yield return new WaitForSeconds(1.3f);
      }
      
    }
    
    yield return new WaitForSeconds(1.3f);
    ClipSonArray cs = null;
    // Past the last question, nextQuestion runs after the end sound and initQuestion then returns
    // to the menu.
    if (indexQuestion < maxQuestions - 1){
      nextQuestion();
    } else {
      List<string> sons = new List<string> {prefix + "end"};
      cs = ClipSonArray.create(sons);
      cs.finSon = nextQuestion;
    }
  }

  // Update is called once per frame
  void Update () {

  }
}

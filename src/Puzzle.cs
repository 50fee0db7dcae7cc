/*
 * A drag-and-drop jigsaw scene. Start shows three difficulty buttons with a narrated intro, and
 * its events enlarge each button as it is named. Choosing a difficulty runs initPuzzle, which
 * turns every slot of that puzzle into a draggable piece scattered over shuffled envrac spots.
 * onDownPiece and onUpPiece handle grab and release: a release near its slot locks the piece, and
 * the last lock runs megaPouf, which ends by posting ReturnToMenu. Update blocks UI input while
 * PinchToZoom reports zooming and restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SoftMasking;

public class Puzzle : SceneBase
{
	GameObject puzzleContainer;
	Image puzzleFull;
	GameObject puzzleColor;
	List<GameObject> envracList;
	GameObject selectedPuzzle;
	GameObject boutons;
	GameObject illustr;
	int numOk;
	GameObject toggleBGButton;
	GameObject currentPiece;
	EventSystem lastEventSystem;
	void Awake()
	{
		puzzleContainer = transform.Find("PuzzleContainer").gameObject;
		illustr = puzzleContainer.transform.Find("illustr").gameObject;
		puzzleFull = puzzleContainer.transform.Find("puzzlefull").GetComponent<Image>();
		puzzleFull.gameObject.SetActive(false);
		puzzleColor = puzzleContainer.transform.Find("puzzlecolor").gameObject;
		toggleBGButton = transform.Find("toggle_bg").gameObject;
		toggleBGButton.SetActive(false);
	}

	public void Start()
	{
		SceneInited();
		InitObservers();
		instruction = new List<string>{"puzzle_difficulty"};
		initGame();
		StartCoroutine(_Start());
	}

	/// <summary>
	/// Measures two end-of-frame points after start; the world point of the top-right screen corner
	/// at depth 100 becomes the zoom's screen size.
	/// </summary>
	IEnumerator _Start()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		puzzleContainer.GetComponent<PinchToZoom>().ScreenSize = Camera.allCameras[0].ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 100));
	}

	public void initGame()
	{
		// Zoom stays off on the difficulty screen; initPuzzle turns it on.
		puzzleContainer.gameObject.GetComponent<PinchToZoom>().enabled = false;
		numOk = 0;
		boutons = puzzleContainer.transform.Find("boutons").gameObject;
		Button btEasy = boutons.transform.Find("easy").GetComponent<Button>();
		Button btMedium = boutons.transform.Find("medium").GetComponent<Button>();
		Button btHard = boutons.transform.Find("hard").GetComponent<Button>();
		SimpleUiButton.CreateComponent(btEasy.gameObject, "easy", Selectable.Transition.Animation).onClick = selectDifficulty;
		SimpleUiButton.CreateComponent(btMedium.gameObject, "medium", Selectable.Transition.Animation).onClick = selectDifficulty;
		SimpleUiButton.CreateComponent(btHard.gameObject, "hard", Selectable.Transition.Animation).onClick = selectDifficulty;
		animBt(btEasy.gameObject, 0.3f);
		animBt(btMedium.gameObject, 0.4f);
		animBt(btHard.gameObject, 0.5f);
		moveObj(illustr, new Vector3(0, 600), 0.5f, LeanTweenType.easeOutQuad, 0.2f);
		ClipSonArray csa = ClipSonArray.create(new List<string>{
			"puzzle_title",
			"delay0.8",
			"puzzle_difficulty",
			"evenementeasy",
			"facile",
			"evenementmedium",
			"moyen",
			"evenementhard",
			"difficile",
			"evenement4"});
		csa.evenement = csaEvent;
	}

	/// <summary>
	/// Resets all three buttons, then enlarges the one the event names; "4" only resets, and any
	/// other name must match a child of boutons or Find returns null and the scale line throws.
	/// </summary>
	void csaEvent(string evtName)
	{
		boutons.transform.Find("easy").localScale = new Vector3(1f, 1f, 1f);
		boutons.transform.Find("medium").localScale = new Vector3(1f, 1f, 1f);
		boutons.transform.Find("hard").localScale = new Vector3(1f, 1f, 1f);
		if (evtName != "4")
		{
			boutons.transform.Find(evtName).localScale = new Vector3(1.3f, 1.3f, 1.3f);
		}
	}

	void animBt(GameObject g, float delay)
	{
		moveObj(g, new Vector3(0, -500), 0.5f, LeanTweenType.easeOutBack, delay);
	}

	public void toggleBG(bool on)
	{
		sfx("clic2");
		puzzleFull.transform.Find("bgwood").gameObject.SetActive(on);
		puzzleContainer.transform.Find("white").gameObject.SetActive(!on);
	}

	void selectDifficulty(object _difficulty)
	{
		sfx("clic2");
		// The button's parameter string is also the name of the puzzle child that initPuzzle
		// activates.
		string difficulty = (string)_difficulty;
		boutons.gameObject.SetActive(false);
		StartCoroutine(initPuzzle(difficulty));
		instruction = new List<string>{"puzzle_instruction"};
		ClipSonArray.create(new List<string>{
			"delay1",
			"puzzle_instruction"});
	}

	private IEnumerator initPuzzle(string difficulty)
	{
		toggleBGButton.SetActive(true);

		toggleBGButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
		LeanTween.alpha(toggleBGButton.GetComponent<RectTransform>(), 1, 0.5f);
		LeanTween.alpha(illustr.GetComponent<RectTransform>(), 0, 0.5f).setOnComplete(() => {
			illustr.SetActive(false);
		});
		puzzleFull.GetComponent<Image>().color = new Color(1, 1, 1, 0);
		LeanTween.alpha(puzzleFull.GetComponent<RectTransform>(), 1, 0.5f);
		puzzleFull.gameObject.SetActive(true);
		LeanTween.scale(puzzleContainer.gameObject, new Vector3(0.5f, 0.5f, 1), 0.5f);
		LeanTween.scale(puzzleContainer.transform.parent.gameObject, new Vector3(1.3f, 1.3f, 1), 0.5f);
		puzzleContainer.gameObject.GetComponent<PinchToZoom>().enabled = true;
		selectedPuzzle = puzzleContainer.transform.Find(difficulty).gameObject;
		selectedPuzzle.SetActive(true);
		GameObject ordonnedPieces = selectedPuzzle.transform.Find("ordonnedPieces").gameObject;
		GameObject envrac = selectedPuzzle.transform.Find("envrac").gameObject;
		// The piece count comes from ordonnedPieces, so envrac needs at least as many children or
		// GetChild throws.
		int count = ordonnedPieces.transform.childCount;
		envracList = new List<GameObject>();
		for (int i = 0; i < count; i++)
		{
			envracList.Add(envrac.transform.GetChild(i).gameObject);
		}
		envracList.Shuffle(5);
		List<Image> masks = new List<Image>();
		for (int i = 0; i < count; i++)
		{
			// Always takes child 0: each pass moves that mask under its new highlight, which then
			// leaves for envrac, so the next untouched mask becomes child 0.
			Image mask = ordonnedPieces.transform.GetChild(0).GetComponent<Image>();
			// The copy, without SoftMask and tinted half-transparent black, is the piece that gets
			// dragged; the original mask and its colour image ride inside it.
			GameObject highlight = Instantiate(mask.gameObject, mask.transform.parent);
			highlight.GetComponent<Image>().enabled = true;
			mask.gameObject.GetComponent<Image>().enabled = false;
			if (highlight.GetComponent<SoftMask>())
			{
				Destroy(highlight.GetComponent<SoftMask>());
			}
			highlight.transform.localPosition = mask.transform.localPosition + new Vector3(20, -20);
			highlight.transform.localScale = mask.transform.localScale;
			highlight.GetComponent<RectTransform>().sizeDelta = mask.GetComponent<RectTransform>().sizeDelta;
			highlight.GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);
			mask.transform.SetParent(highlight.transform);
			// onUpPiece snaps to this component's stored values, so it is created while the
			// highlight sits at its slot, before the random tilt and the move.
			DestinationProperties.CreateComponent(highlight.gameObject, null);
			GameObject color = Instantiate(puzzleColor);
			color.SetActive(true);
			color.transform.position = puzzleColor.transform.position;
			color.transform.SetParent(mask.transform);
			highlight.transform.rotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(0, 30)));
			// Parenting to the spot and zeroing the local position places the piece on it;
			// SetParent then keeps that world position under envrac, where sibling order sets
			// drawing order.
			highlight.transform.SetParent(envracList[i].transform);
			highlight.transform.localPosition = Vector3.zero;
			highlight.transform.SetParent(envrac.transform);
			color.transform.localScale = new Vector3(1, 1, 1);
			// Records the scattered pose; a missed drop restores this rotation.
			InitialProperties.CreateComponent(highlight.gameObject, null);
			highlight.AddComponent<DragHandler>().IsDragable = true;
			float longSide = 100;
			// The drag area matches the screen's aspect: on 1920 x 1080, greatSide is 100 * 1920 /
			// 1080 ≈ 177.8, giving a 177.8 x 100 rect centred on the origin.
			float greatSide = longSide * Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.height, Screen.width);
			highlight.GetComponent<DragHandler>().rect = new Rect(-greatSide / 2, -longSide / 2, greatSide, longSide);
			SimpleUiButton suib = SimpleUiButton.CreateComponent(highlight.gameObject, highlight.gameObject, Selectable.Transition.ColorTint);
			suib.onBtUp = onUpPiece;
			suib.onBtDown = onDownPiece;
			masks.Add(mask);
		}
		float delay = 0;
		foreach (var mask in masks)
		{
			// Each piece starts at seven times its offset and flies back over 0.6 s, each 0.05 s
			// after the last; a piece at (40, 10) starts at (280, 70).
			Vector3 pos = mask.transform.parent.localPosition;
			mask.transform.parent.localPosition = mask.transform.parent.localPosition * 7;
			LeanTween.moveLocal(mask.transform.parent.gameObject, pos, 0.6f).setDelay(delay);
			delay += 0.05f;
		}
		yield return new WaitForEndOfFrame();
	}

	void onDownPiece(object piece)
	{
		// Touches during a pinch are ignored, so zooming can't pick up pieces.
		if (PinchToZoom.zooming)
		{
			return;
		}
		// A piece still held is released first, so only one piece is current at a time.
		if (currentPiece)
		{
			onUpPiece(currentPiece);
		}
		currentPiece = piece as GameObject;
		// Stops narration, then draws the piece above the others, untilted and at full scale,
		// while it is dragged.
		ClipSonArray.kill();
		(piece as GameObject).transform.SetAsLastSibling();
		(piece as GameObject).transform.localRotation = Quaternion.Euler(Vector3.zero);
		(piece as GameObject).transform.localScale = new Vector3(1, 1, 1);
	}

	void onUpPiece(object piece)
	{
		DestinationProperties dp = (piece as GameObject).GetComponent<DestinationProperties>();
		// Both positions are local to envrac, so the 100-unit snap radius is in the puzzle's own
		// units, whatever the zoom.
		float distance = (dp.initialPosition - (piece as GameObject).transform.localPosition).magnitude;
		// On a snap, SetAsFirstSibling draws the locked piece beneath the loose ones.
		if (distance < 100)
		{
			ClipSon.create("commun_clic");
			(piece as GameObject).transform.localPosition = dp.initialPosition;
			(piece as GameObject).transform.localRotation = dp.initialRotation;
			(piece as GameObject).transform.localScale = dp.initialScale;
			(piece as GameObject).GetComponent<RectTransform>().SetAsFirstSibling();
			// Removing the drag and button components and both images' raycast targets keeps a
			// locked piece from being grabbed again.
			Destroy((piece as GameObject).GetComponent<DragHandler>());
			Destroy((piece as GameObject).GetComponent<SimpleUiButton>());
			(piece as GameObject).transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
			(piece as GameObject).transform.GetChild(0).GetChild(0).GetComponent<Image>().raycastTarget = false;
			// envracList.Count equals the piece count, so the ending starts on the last lock.
			numOk++;
			(piece as GameObject).GetComponent<Image>().enabled = false;
			if (numOk >= envracList.Count)
			{
				StartCoroutine(megaPouf());
				ClipSon.create("magie");
			}
		}
		else
		{
			// A miss leaves the piece where it was dropped but restores its scattered tilt.
			InitialProperties ip = (piece as GameObject).GetComponent<InitialProperties>();
			(piece as GameObject).transform.localRotation = ip.initialRotation;
		}
		currentPiece = null;
	}

	IEnumerator megaPouf()
	{
		toggleBGButton.SetActive(false);
		// Removing PinchToZoom stops further zooming while the view frames the finished picture.
		LeanTween.scale(puzzleContainer.transform.parent.gameObject, new Vector3(1.75f, 1.75f, 1), 0.5f);
		LeanTween.moveLocal(puzzleContainer.transform.parent.gameObject, new Vector3(0, 0, 0), 0.5f);
		LeanTween.moveLocal(puzzleContainer.gameObject, new Vector3(0, -25, 0), 0.5f);
		Destroy(puzzleContainer.GetComponent<PinchToZoom>());
		// The pouf bursts start 0.6 s in, once the 0.5 s reframing is done, then follow 0.1 s
		// apart.
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(0.1f);
		pouf(puzzleContainer.transform.Find("pouf1").position, true);
		yield return new WaitForSeconds(0.1f);
		pouf(puzzleContainer.transform.Find("pouf2").position, false);
		yield return new WaitForSeconds(0.1f);
		pouf(puzzleContainer.transform.Find("pouf3").position, true);
		yield return new WaitForSeconds(0.7f);
		ClipSonArray cs = ClipSonArray.create(new List<string>{
			"puzzle_end",
			"delay3"});
		// Returns to the menu only after the closing narration and its three-second delay end.
		cs.finSon = () => {
			NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.ReturnToMenu);
		};
		yield return null;
	}

	public void Update()
	{
		if (PinchToZoom.zooming)
		{
			// Checking the raycaster's state makes these steps run once per pinch rather than
			// every frame.
			if (GetComponent<GraphicRaycaster>().enabled)
			{
				// évite bug en permettant de lancer l'event up pour poser la pièce en cours :
				if (currentPiece)
				{
					onUpPiece(currentPiece);
				}
				GetComponent<GraphicRaycaster>().enabled = false;
				// The disabled EventSystem is remembered so the same instance is re-enabled when
				// zooming ends.
				lastEventSystem = EventSystem.current;
				if (lastEventSystem)
				{
					EventSystem.current.enabled = false;
				}
			}
		}
		else
		{
			// Restores input once per pinch end; lastEventSystem is null when none was current at
			// the start.
			if (!GetComponent<GraphicRaycaster>().enabled)
			{
				GetComponent<GraphicRaycaster>().enabled = true;
				if (lastEventSystem)
				{
					lastEventSystem.enabled = true;
				}
			}
		}
	}
}

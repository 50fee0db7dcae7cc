/*
 * Base MonoBehaviour that scenes can extend for common helpers: logging, walking object
 * hierarchies, tweened entrances, sound effects and a looping ambiance, particle puffs, UI hit
 * testing and highlighting, and an Android share of a screen capture. Sounds go through
 * ClipSon.create and are parented under this object, while the ambiance is gated by the shared
 * ambiancePlaying flag. Most UI helpers look under a direct child named "Canvas". Sharing runs as
 * a coroutine that deletes the old file, captures after rendering and then fires an Android send
 * intent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;


public class BGBehaviour : MonoBehaviour
{
	public static BGBehaviour instance;

	/// <summary>
	/// Set when an ambiance is started and cleared when it is stopped, so a repeat launch call does
	/// nothing while the flag is true.
	/// </summary>
	public bool ambiancePlaying = false;

	public BGBehaviour ()
	{
	}

	public void trace(params object[] s){
        // Joins the arguments with single spaces and no trailing space, so trace("score", 3) logs
        // "score 3".
        string output = string.Empty;
		for (int i = 0; i < s.Length; i++) {
			output += s [i];
			if (i != s.Length - 1)
				output += " ";
		}
		Debug.Log (output);
	}

	public void traceDebug(params object[] s){
        string output = string.Empty;
		for (int i = 0; i < s.Length; i++) {
			output += s [i];
			if (i != s.Length - 1)
				output += " ";
		}

		Debug.Log (output);

		// Same joined line as trace, also mirrored to the on-screen DebugConsole when one exists.
		if(DebugConsole.instance)
			DebugConsole.instance.addLine (output);
	}
		
	public void recursiveParse(GameObject g, Action<GameObject> action){
		// Depth-first pre-order: the action sees a parent before any of its children, so for A
		// with children B and C, and B with child D, the order is A, B, D, C.
		action (g);
		for (int i = 0; i < g.transform.childCount; i++) {
			recursiveParse (g.transform.GetChild (i).gameObject, action);
		}
	}
		
	protected void moveObj(GameObject g, Vector3 v, float time = 0.5f, LeanTweenType type = LeanTweenType.easeOutQuad, float delay = 0f, Action callback = null){
		// Shifts the object by v right away and then tweens it back to its starting local
		// position, so it appears to slide in from an offset of v; the callback runs when the
		// tween completes.
		Vector3 pos = g.transform.localPosition;
		g.transform.localPosition = g.transform.localPosition + v;
		LeanTween.moveLocal (g.gameObject, pos,time).setDelay(delay).setEase (type).setOnComplete (() => {
			if(callback != null)
				callback.Invoke();
		});
	}
		
    public void sfx(string name, float volume = 1f, bool loop = false){
		ClipSon cs = ClipSon.create (name, "sfx", volume, loop);
		cs.transform.SetParent (this.transform);
	}

	public IEnumerator sfxDelayed(string name, float delay = 1f, float volume = 1f, bool loop = false){
		// Meant to be run with StartCoroutine; the sound is only created after the delay in
		// seconds has passed.
		yield return new WaitForSeconds (delay);
		ClipSon cs = ClipSon.create (name, "sfx", volume, loop);
		cs.transform.SetParent (this.transform);
	}
		
	public void bad(){
		sfx ("Commun_Plop_SFX");
	}

	/**
	 * son positif
	 **/ 
	public void good(){
		sfx ("good");
	}
		
	/// <summary>
	/// Passing true starts a looping "ambiance" clip only if none is flagged as playing, and any
	/// url given meanwhile is ignored; passing false always clears the flag and calls KillAmbiance.
	/// </summary>
	public void ambiance(bool launch, string url = "", float volume = 1f){
		if (launch) {
			if (!ambiancePlaying) {
				ambiancePlaying = true;
				ClipSon.create (url, "ambiance", volume, true);
			}
		} else {
			ambiancePlaying = false;
			ClipSon.KillAmbiance (true);
		}

	}

	public GameObject findMovieClip(GameObject go){
		return go.transform.Find (go.name + "_clip").gameObject;
	}

	public void pouf(Vector3 pos = new Vector3(), bool playSound = true){
		Camera cam = Camera.allCameras [0];

		// The zero vector stands for no position given, so a call aimed at the world origin also
		// uses the mouse position. For a camera at z = -10 the depth is 9.9, placing the effect
		// just in front of the z = 0 plane.
		if (pos == new Vector3 ()) {
			pos = cam.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, -cam.transform.position.z - 0.1f));
		}

		GameObject g = Instantiate (Resources.Load<GameObject> ("Pouf"));

		if (!g)
			return;
		
		g.transform.position = pos;
		g.transform.SetParent (this.transform);

		g.GetComponent<ParticleSystem> ().Play ();

		// The puff removes itself after two seconds, and only while it still has a parent.
		StartCoroutine (delayedDeletePouf (g));

		if(playSound)
			sfx ("magie");
	}

	IEnumerator delayedDeletePouf(GameObject p){
		yield return new WaitForSeconds (2f);
		if(p && p.transform.parent){
			Destroy (p);
		}
	}


	/// Returns the Unity UI elements under the given screen point.
	public List<GameObject> PointIsOverUI(float x, float y, GameObject GOExclu = null){
		List<GameObject> l = new List<GameObject> ();

		PointerEventData eventData = new PointerEventData(EventSystem.current);
		// Coordinates are truncated to whole pixels, and GOExclu is dropped so a dragged object
		// does not count as being over itself.
		eventData.position = new Vector2((int)x,(int)y);
		List<RaycastResult> results =new List<RaycastResult>();
		results.Clear();
		EventSystem.current.RaycastAll(eventData, results);
		foreach (RaycastResult rr in results) {
            if (rr.gameObject != GOExclu)
                l.Add(rr.gameObject);
		}

		return l;
	}

	public void setAlpha(GameObject go, float valeur){
		// Only Image components are changed; anything else is just logged.
		if (go.GetComponent<Image> () != null) {
			Color c = go.GetComponent<Image> ().color;
			c.a = valeur;
			go.GetComponent<Image> ().color = c;
		} else
			trace ("impossible de changer l'alpha de " + go.name);
	}

	public bool isOverlape(GameObject dragable, GameObject zone){
		Camera cam = Camera.allCameras [0];
		// Tests only the dragged object's pivot point on screen, and zone must be hit directly; a
		// child of zone lying under that point does not count.
		Vector3 pos = cam.WorldToScreenPoint (dragable.transform.position);

		List<GameObject> l = PointIsOverUI (pos.x, pos.y, dragable);
        if (l.Count > 0)
        {
            

            for (int i = 0; i < l.Count; i++)
            {
                if (zone == l[i])
                {
                    return true;
                }
            }
		}

		return false;
	}

	public GameObject fic(string name){
		return transform.Find ("Canvas").Find (name).gameObject;
	}
		
	public void destroyAllOutlines(){
		// Destroy is deferred to the end of the frame, so the outlines are still present for the
		// rest of this frame.
		Component[] l = transform.Find ("Canvas").GetComponentsInChildren<Outline>();
		foreach (Outline img in l) {
			trace ("clear " + img);
			Destroy (img.GetComponent<Outline> ());	
		}
	}

	public IEnumerator selectImage(GameObject img){
		// Waits for the end of the frame; an existing Outline is left as it is, so repeated calls
		// do not stack outlines.
		yield return new WaitForEndOfFrame ();
		if (img.GetComponent<Outline>() == null) {
			img.AddComponent<Outline> ();
			img.GetComponent<Outline> ().useGraphicAlpha = false;
			img.GetComponent<Outline> ().effectColor = new Color32 (255, 0, 0, 255);
			img.GetComponent<Outline> ().effectDistance = new Vector2 (10, 10);
		}
	}

	public void selectImageCarre(GameObject go, int largeurTrait = 25, int couleur = 0){
		GameObject carre = new GameObject (go.name + "_fondCarre");
		Color32 ColorCarre = new Color32 (255, 0, 0, 255);
		// Any couleur other than 0 or 1 keeps the red default.
		if (couleur == 0) {
			ColorCarre = new Color32 (255, 0, 0, 255);
		} else if (couleur == 1) {
			ColorCarre = new Color32 (0, 255, 0, 255);
		}
		carre.AddComponent<Image> ().color = ColorCarre;
		


		carre.transform.SetParent (go.transform.parent);
		carre.transform.localPosition = go.transform.localPosition;
		carre.transform.localScale = go.transform.localScale;
		// The square is larger by largeurTrait in both width and height, so a 25 unit stroke shows
		// about 12.5 units on each side when pivots are centered.
		carre.GetComponent<RectTransform> ().sizeDelta = new Vector2 (go.GetComponent<RectTransform> ().sizeDelta.x + largeurTrait, go.GetComponent<RectTransform> ().sizeDelta.y + largeurTrait);
		// As first sibling it is drawn behind the other children of the parent, forming a frame
		// around go.
		carre.transform.SetAsFirstSibling ();
	}
		
	public void destroyAllCarres(){
		Component[] l = transform.Find ("Canvas").GetComponentsInChildren<Image>();
		foreach (Image img in l) {
			// Relies on the "_fondCarre" suffix given by selectImageCarre to find the squares.
			if (img.name.IndexOf ("_fondCarre") != -1) {
				Destroy (img.gameObject);	
			}
		}
	}

	public int intEntre1et(int n){
		// The upper bound of the integer Range is exclusive, so intEntre1et(6) returns 1 to 6.
		return UnityEngine.Random.Range (1, n + 1);
	}

	public string listStringToString(List<string> list){
		string output = string.Empty;

		foreach (string s in list) {
			// Every item gets a trailing space, so ["a", "b"] gives "a b ".
			output += s + " ";
		}

		return output;
	}

	public string listIntToString(List<int> list){
		string output = string.Empty;

		foreach (int s in list) {
			output += s + " ";
		}

		return output;
	}

	protected void _shareScreen(string title = "", string msg = "", Rect rect = new Rect() ){
		StartCoroutine (ShareScreenShot (title, msg, rect));
	}


    private IEnumerator ShareScreenShot(string title="", string msg="", Rect rect = new Rect() )
    {
        string filePath = System.IO.Path.Combine(Application.persistentDataPath, "screenshot.png");
        System.IO.File.Delete(filePath);

        // Waits frame by frame until the old capture is really gone.
        while (System.IO.File.Exists(filePath))
        {
            yield return null;
        }

		// ReadPixels must run after the frame has rendered, which is why the capture waits for the
		// end of the frame.
		yield return new WaitForEndOfFrame ();
		
        captureScreenshot(filePath, rect);

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Builds an Android ACTION_SEND intent with the PNG as a file URI stream, plus subject and
        // text, and starts it from Unity's current activity.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

        filePath = System.IO.Path.Combine(Application.persistentDataPath, "screenshot.png");

        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + filePath);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), title);
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), msg);
        intentObject.Call<AndroidJavaObject>("setType", "image/*");

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        currentActivity.Call("startActivity", intentObject);
		Debug.Log ("fin screenshot");
    }

	private void captureScreenshot(string path, Rect rect = new Rect() )
    {
		Debug.Log ("capture "+path);
		// An empty rect picks a default region 90% of the screen width wide and 1.15 times as tall
		// as it is wide, starting near 5% from the left. Its top is 0.65 widths above the screen
		// middle, so it extends about 0.5 widths below the middle.
		if (rect == new Rect ()) {
			int largeurTex   = (int)(Screen.width * 0.9f);
			int hauteurTex = (int)(largeurTex * 1.15f);

			rect = new Rect ((int)(Screen.width * 0.05f)-1, (int)(Screen.height * 0.5f + largeurTex * 0.65f) - hauteurTex, largeurTex, hauteurTex);
		}


        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);

        // Copies the chosen screen region into the texture's bottom-left corner.
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        // The texture is destroyed once encoded, since only the PNG bytes are needed.
        GameObject.Destroy(tex);

        System.IO.File.WriteAllBytes(path, bytes);
    }
    

}

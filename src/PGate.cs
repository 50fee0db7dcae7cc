/*
 * A parental gate. show instantiates the gate prefab, and Start fades in a backdrop, slides in a
 * multiplication of two random factors and wires ten digit buttons. clicNumber takes a two-digit
 * answer. After the second digit, a right answer plays a sound and posts ParentalOK one second
 * later, and a wrong one posts ParentalKO. Tapping the backdrop posts ParentalKO at once, and
 * every outcome destroys the static parental instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PGate : SceneBase
{
	public static GameObject parental;
	GameObject fond;
	GameObject operation;
	Text txtOpperation;
	int rez;
	string coul;
	int nTouched;
	/// <summary>
	/// Holds the first digit tapped, which is read as the tens of the answer.
	/// </summary>
	int t1 = -1;

	public static void show()
	{
		parental = Instantiate(Resources.Load("parentalGate")) as GameObject;
	}

	void Start()
	{
		coul = GameData.dataJson["colors"]["normal"].str;
		fond = transform.Find("fond").gameObject;
		SimpleUiButton.CreateComponent(fond, null, Selectable.Transition.ColorTint).onClick = cancelParental;
		operation = transform.Find("operation").gameObject;
		txtOpperation = operation.transform.Find("txtOpperation").gameObject.GetComponent<Text>();
		operation.transform.Find("imageCalculette").GetComponent<Image>().sprite = Resources.Load<Sprite>("controle_parental");
		// Stretches the backdrop to the gate's own size so a tap anywhere outside the panel
		// cancels.
		fond.GetComponent<Image>().rectTransform.sizeDelta = gameObject.GetComponent<RectTransform>().sizeDelta;
		setAlpha(fond, 0);
		LeanTween.alpha(fond.GetComponent<RectTransform>(), 0.7f, 0.3f).delay = 0.1f;
		LeanTween.moveLocalY(operation, 0, 0.5f).setEaseOutBack().setOnStart(delegate ()
		{
			sfx("carte");
		}).delay = 0.4f;
		for (int i = 0; i < 10; i++)
		{
			GameObject bt = operation.transform.Find("bt" + i).gameObject;
			SimpleUiButton.CreateComponent(bt, i, Selectable.Transition.ColorTint).onClick = clicNumber;
		}
		int d1 = intEntre1et(4) + 5;
		int d2 = intEntre1et(4) + 5;
		rez = d1 * d2;
		string strOpperation =
			"<color=" + coul + ">" + d1 + "</color> x " +
			"<color=" + coul + ">" + d2 + "</color> = ";
		txtOpperation.supportRichText = true;
		txtOpperation.text = strOpperation;
	}

	public void clicNumber(object obj)
	{
		// After two digits the answer is final; later taps are ignored while the result waits to
		// fire.
		if (nTouched >= 2)
		{
			return;
		}
		nTouched++;
		int valTouch = Convert.ToInt32(obj);
		txtOpperation.text = txtOpperation.text + "<color=" + coul + ">" + valTouch + "</color>";
		if (nTouched == 2)
		{
			// Taps 5 then 6 give 5 * 10 + 6 = 56, which passes for 7 x 8.
			if (rez == t1 * 10 + valTouch)
			{
				ClipSon.create("ting1");
				Invoke("ok", 1);
			}
			else
			{
				ClipSon.create("bad1");
				Invoke("ko", 1);
			}
		}
		else
		{
			t1 = valTouch;
		}
	}

	public void ok()
	{
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.ParentalOK);
		Destroy(parental);
	}

	public void ko()
	{
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.ParentalKO);
		Destroy(parental);
	}

	/// <summary>
	/// The optional argument lets this serve as a button callback; cancelling counts as a failed
	/// gate.
	/// </summary>
	public void cancelParental(object obj = null)
	{
		ko();
	}
}

/*
 * Sends the named message to the target's GameObject, only during play and only when both target
 * and method name are set; a missing receiver is ignored.
 */
using System;

namespace I2.Loc
{
	[Serializable]
	public class EventCallback
	{ 
		public UnityEngine.MonoBehaviour Target;
		public string MethodName = string.Empty;

		public void Execute(UnityEngine.Object Sender=null)
		{
			if (HasCallback() && UnityEngine.Application.isPlaying)
				Target.gameObject.SendMessage (MethodName, Sender, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}

		public bool HasCallback()
		{
			return Target!=null && !string.IsNullOrEmpty(MethodName);
		}
	}
}

// Stand-in for NGUI's events, written from the game's calls: EventDelegate lists, UIButton (isEnabled,
// onClick run by OnClick), UIButtonMessage (a click sent on to a target with the clicked object) and
// UICamera, which routes a player's tap or drag: press, release and click on the object, or on
// UICamera.fallThrough when the tap hits nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	private readonly Callback callback;

	public EventDelegate() {}

	public EventDelegate(Callback call) { this.callback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute()
	{
		if (this.callback != null) this.callback();
		else if (this.target != null) Engine.CallMessage(this.target, this.methodName, null, false);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToList()) d.Execute();
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public bool isEnabled = true;

	private void OnClick()
	{
		if (this.isEnabled) EventDelegate.Execute(this.onClick);
	}
}

/// <summary>On a click, sends functionName to the target with the clicked object (MapScene.OnSelect).</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	private void OnClick()
	{
		if (this.enabled) this.target.SendMessage(this.functionName, this.gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UICamera : MonoBehaviour
{
	/// <summary>Gets the events of touches that hit no widget.</summary>
	public static GameObject fallThrough;

	/// <summary>A player's tap: press, release and click on the object, or on fallThrough when null, in the next frame.</summary>
	public static bool Tap(GameObject target)
	{
		GameObject go = Reach(target);
		if (go == null) return false;
		Engine.QueueInput(() =>
		{
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		});
		return true;
	}

	/// <summary>A player's drag: press on the first object, drag over the others, release, in the next frame.</summary>
	public static bool Drag(IList<GameObject> path)
	{
		GameObject first = Reach(path[0]);
		if (first == null) return false;
		Engine.QueueInput(() =>
		{
			first.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			foreach (GameObject over in path.Skip(1))
			{
				GameObject go = Reach(over);
				if (go != null) go.SendMessage("OnDragOver", first, SendMessageOptions.DontRequireReceiver);
			}
			first.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		});
		return true;
	}

	private static GameObject Reach(GameObject target)
	{
		GameObject go = target ?? fallThrough;
		if (go == null || !go.activeInHierarchy)
		{
			Debug.Log("[Touch] nothing there to touch");
			return null;
		}
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled)
		{
			Debug.Log("[Touch] " + go.name + " is disabled");
			return null;
		}
		return go;
	}
}

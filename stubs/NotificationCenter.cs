// Stand-in for the NotificationCenter script of the Unity community: observers are components; a
// notification is sent, as a message of its name, once to each observer still alive.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NotificationCenter
{
    static NotificationCenter defaultCenter;
    Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public static NotificationCenter DefaultCenter => defaultCenter ?? (defaultCenter = new NotificationCenter());

    public void AddObserver(Component observer, string name)
    {
        if (!observers.ContainsKey(name))
            observers[name] = new List<Component>();
        if (!observers[name].Contains(observer))
            observers[name].Add(observer);
    }

    public void RemoveObserver(Component observer, string name)
    {
        if (observers.ContainsKey(name))
            observers[name].Remove(observer);
    }

    public void PostNotification(Component aSender, string aName)
    {
        if (!observers.ContainsKey(aName))
            return;
        observers[aName].RemoveAll(o => !o);
        foreach (Component o in observers[aName].ToList())
            if (o)
                o.SendMessage(aName, null, SendMessageOptions.DontRequireReceiver);
    }
}

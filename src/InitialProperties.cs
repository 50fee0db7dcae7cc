/*
 * Records a transform's starting state so it can be read or restored later. CreateComponent reuses
 * an existing component if there is one, and takes a fresh snapshot each time it is called.
 */
using UnityEngine;

public class InitialProperties : MonoBehaviour
{

    public Vector3 initialScale;
    public Vector3 initialPosition;
    public Quaternion initialRotation;
    public Vector3 initialGlobalPosition;
    public object infos;

    //Static method like you are good at, would construct the GameObject referencing this class  
    public static InitialProperties CreateComponent(GameObject whereGO, object _infos = null)
    {
        InitialProperties retVal;
        //will not add script if we are pressing it
        if (whereGO.GetComponent<InitialProperties>() == null)
        {
            // Either way, the snapshot and infos below are overwritten. A call without infos sets
            // infos to null.
            retVal = whereGO.AddComponent<InitialProperties>();
        }
        else
        {
            retVal = whereGO.GetComponent<InitialProperties>();
        }
        // Local position, rotation and scale are stored together with the world position.
        retVal.initialPosition = whereGO.transform.localPosition;
        retVal.initialRotation = whereGO.transform.localRotation;
        retVal.initialScale = whereGO.transform.localScale;
        retVal.initialGlobalPosition = whereGO.transform.position;
        retVal.infos = _infos;

        return retVal;
    }

    /// <summary>
    /// Takes a new snapshot of the current transform and leaves infos unchanged.
    /// </summary>
    public void reset()
    {
        initialPosition = transform.localPosition;
        initialRotation = transform.localRotation;
        initialScale = transform.localScale;
        initialGlobalPosition = transform.position;
    }

}

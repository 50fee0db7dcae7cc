using UnityEngine;

public class DestinationProperties : MonoBehaviour
{

    public Vector3 initialScale;
    public Vector3 initialPosition;
    public Vector3 initialGlobalPosition;
    public Quaternion initialRotation;
    public object infos;

    //Static method like you are good at, would construct the GameObject referencing this class  
    public static DestinationProperties CreateComponent(GameObject whereGO, object _infos = null)
    {
        DestinationProperties retVal;
        //will not add script if we are pressing it
        if (whereGO.GetComponent<DestinationProperties>()==null)
        {
            retVal = whereGO.AddComponent<DestinationProperties>();
        }
        else
        {
            retVal = whereGO.GetComponent<DestinationProperties>();
        }
        retVal.initialPosition = whereGO.transform.localPosition;
        retVal.initialRotation = whereGO.transform.localRotation;
        retVal.initialScale = whereGO.transform.localScale;
        retVal.initialGlobalPosition = whereGO.transform.position;
        retVal.infos = _infos;

        return retVal;
    }

   

}

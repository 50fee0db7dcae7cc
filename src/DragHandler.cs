using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{

	private Vector3 startVec;
	public bool IsDragable = true;

	public Rect rect = new Rect(-100000,-100000,1000000,1000000);

    /// <summary>
    /// http://forum.unity3d.com/threads/allowing-unitygui-objects-to-be-dragged-on-screen.6205/ 
    /// </summary>
    /// <param name="eventData"></param>

    public void OnBeginDrag(PointerEventData eventData)
	{
		if (!IsDragable)
			return;
        //On commence par récupérer la caméra qui affiche l'objet.
        Camera firstCameraFound = Camera.allCameras[0];

        //Ensuite on récupère la position de la souris qui nous interesse.  
        Vector3 screenPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100);


        //On convertis les coordonnées de la souris en coordonnées 3D grâce à la caméra.
        Vector3 mousePosition = firstCameraFound.ScreenToWorldPoint(screenPosition);

        //On passe aux calculs
        startVec = transform.position - mousePosition;
	}

    public void OnDrag(PointerEventData eventData)
	{
		if (!IsDragable)
			return;
		if (Input.touchCount > 1)
			return;

        //On commence par récupérer la caméra qui affiche l'objet.
        Camera firstCameraFound = Camera.allCameras[0];

        //Ensuite on récupère la position de la souris qui nous interesse.  
        Vector3 screenPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100);


        //On convertis les coordonnées de la souris en coordonnées 3D grâce à la caméra.
        Vector3 mousePosition = firstCameraFound.ScreenToWorldPoint(screenPosition);


		//On passe aux calculs.
		//algorithme restreint au rectangle
		if (mousePosition.y+startVec.y <rect.yMin)
			mousePosition.y = rect.yMin-startVec.y;
		if (mousePosition.y+startVec.y >rect.yMax)
			mousePosition.y = rect.yMax-startVec.y;
		if (mousePosition.x+startVec.x >rect.xMax)
			mousePosition.x = rect.xMax-startVec.x;
		if (mousePosition.x+startVec.x <rect.xMin)                       
			mousePosition.x = rect.xMin-startVec.x;                                        
		


		transform.position =  (mousePosition + startVec);


	}

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!IsDragable)
            return;
    }
}

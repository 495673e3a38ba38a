using UnityEngine;

public class MiniDogBG : MonoBehaviour 
{
	public GameObject Tk2dCameraObj;
	
	public tk2dCamera Tk2dCameraCache;
	
	Vector3 DragOrigin;
	Vector3 DragDeltaOrigin;
	float DragStartTime;
	
	Transform CamTrans;
	
	Vector3 DefaultCamPos;
	
	bool bDrag;
	bool bOrigin;
	
	void Start()
	{
		Tk2dCameraCache = Tk2dCameraObj.GetComponent<tk2dCamera>();
		CamTrans = Tk2dCameraObj.transform;
		
		DefaultCamPos = CamTrans.position;
		
		bDrag = false;
	}
	
	void OnMouseDown()
	{		
		bOrigin = !UICamera.isOverUI;
		if(bOrigin)
		{
			DragOrigin = CamTrans.position;
			DragDeltaOrigin = Input.mousePosition;
		}
	}
	
	void OnMouseDrag()
	{
		// The first drag event off the UI arms the drag; the camera moves from the next one. A
		// press that began over the UI takes its origin here.
		if(!bDrag)
		{
			if(!UICamera.isOverUI)
			{
				bDrag = true;
				if(!bOrigin)
				{
					DragOrigin = CamTrans.position;
					DragDeltaOrigin = Input.mousePosition;
				}
			}
		}
		else
		{
			// Camera moves against the pointer, one unit per screen pixel, keeping its z.
			Vector3 NewPos = DragOrigin + (DragDeltaOrigin - Input.mousePosition);
			NewPos.z = DragOrigin.z;
			
			CamTrans.position = NewPos;
		}
		
	}
	
	void OnMouseUp()
	{
		if(bDrag)
		{
			DragStartTime = 0.0f;
			bDrag = false;
		}
	}
}

/*
 * Shakes a camera by moving it to a random offset each frame, shrinking linearly to zero;
 * StartShake sets the target and strength, Update does the work.
 */
using UnityEngine;
	
public class CamShake : MonoBehaviour
{
	Vector3 CamOriginPosition;
	Quaternion CamOriginRotation;
	float CamShake_decay;
	float CamShake_intensity;
	float CamShake_Duration ;
	float CamShake_ElapsedTime;
	Transform TargetCamTrans;
	
	
	public void StartShake(float Duration = 0.33f, float Scale = 1.0f, Transform NewCamTrans = null)
	{
		CamShake_Duration = Duration;
		CamShake_intensity = Scale * 20.0f;
		CamShake_ElapsedTime = 0.0f;
		
		if (NewCamTrans != null)
		{
			TargetCamTrans = NewCamTrans;
		}
		else
		{
			TargetCamTrans = Camera.main.transform;
		}
	}
	
	void Update() 
	{
		if (CamShake_intensity > 0)
		{
			CamShake_ElapsedTime += Time.deltaTime;
			// Ends within 0.01 s of Duration and resets to (0, 0, -10); a zero Duration ends
			// before the division below.
			if (CamShake_ElapsedTime - CamShake_Duration >= -0.01f)
			{
				CamShake_intensity = 0;
				
				Vector3 newPos = Vector3.zero;
				newPos.z = -10;
				TargetCamTrans.localPosition =  newPos;
			}
			else
			{
				// With Duration 0.33 and Scale 1, intensity is 20, so at 0.165 s the radius is 10.
				CamShake_decay = ((CamShake_Duration - CamShake_ElapsedTime)/CamShake_Duration) * CamShake_intensity;
				Vector3 newPos = Random.insideUnitCircle * CamShake_decay;
				newPos.z = -10;
				TargetCamTrans.localPosition =  newPos;
			}
		}
	}
}

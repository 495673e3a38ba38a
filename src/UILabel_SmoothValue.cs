/*
 * Animates a label's integer from a base value to a target value. It reschedules UpdateValue with
 * Invoke every Interval seconds until LerpTime has passed, and Stop cancels the count and shows
 * the target at once.
 */
using UnityEngine;

public class UILabel_SmoothValue : MonoBehaviour
{
	private static float	Interval = 0.016f;

	private int	BaseValue;
	private int TargetValue;
	private int Diff;

	private int	CurrValue;

	private int Type;
	private float CurrTime;
	private float LerpTime;

	private UILabel CachedText;
	
	public bool PlaySmoothValue(int NewBaseValue, int NewTargetValue, int NewType = 0, float NewLerpTime = 0.3f)
	{
		// Repeating the last base and target starts nothing and returns false.
		if (NewBaseValue == BaseValue && TargetValue == NewTargetValue)
		{
			return false;
		}
		if (this.CachedText == null)
		{
			this.CachedText = GetComponent<UILabel>();
		}

		BaseValue = NewBaseValue;
		TargetValue = NewTargetValue;
		Diff = TargetValue - BaseValue;
		
		Type = NewType;
		LerpTime = NewLerpTime;
		
		CurrTime = 0.0f;
		
		// A count still running is replaced, not run alongside.
		CancelInvoke("UpdateValue");
		Invoke("UpdateValue", Interval);
		return true;
	}

	public void UpdateValue()
	{
		CurrTime += Interval;
		
		float Progress = CurrTime / LerpTime;
		if (Progress > 1.0f)
		{
			Progress = 1.0f;
		}

		// With base 0, target 1000 and LerpTime 0.3, the first tick gives 1000 * 0.0533, truncated
		// to 53.
		CurrValue = (int)(BaseValue + (Diff * Progress));

		if (Type == 0)
		{
			CachedText.text = CurrValue.ToString();
		}else{
			CachedText.text = CurrValue.ToString("#,##0");
		}

		if (Progress < 1.0f)
		{
			Invoke("UpdateValue", Interval);
		}
	}

	public void Stop()
	{
		CancelInvoke("UpdateValue");
		CurrValue  = TargetValue;

		if (Type == 0)
		{
			CachedText.text = CurrValue.ToString();
		}else{
			CachedText.text = CurrValue.ToString("#,##0");
		}
	}
}

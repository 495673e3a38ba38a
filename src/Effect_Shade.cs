using UnityEngine;

/// <summary>
/// A shade on the ground under its owner: ShadeEffect follows the owner's x on the ground line
/// FixedY. Init shows it there and Hide hides it.
/// </summary>
public class Effect_Shade : MonoBehaviour
{
	public GameObject ShadeEffect;
	public float FixedY;

	public tk2dSprite ShadeSprite
	{
		get { return ShadeEffect.GetComponent<tk2dSprite>(); }
	}

	public Transform MyTrans
	{
		get { return ShadeEffect.transform; }
	}

	public void Init()
	{
		ShadeEffect.SetActive(true);
		Follow();
	}

	public void Hide()
	{
		ShadeEffect.SetActive(false);
	}

	void LateUpdate()
	{
		if (ShadeEffect.activeSelf) Follow();
	}

	void Follow()
	{
		MyTrans.position = new Vector3(transform.position.x, FixedY, MyTrans.position.z);
	}
}

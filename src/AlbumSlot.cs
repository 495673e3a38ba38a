using UnityEngine;
	
/// <summary>
/// Only holds inspector-assigned GameObject references for one album slot.
/// </summary>
public class AlbumSlot : MonoBehaviour
{
	public GameObject NewIcon;
	public GameObject Icon;
	public GameObject StarText;
	public GameObject Star;
	public GameObject TitleText;
	public GameObject DescText;
}

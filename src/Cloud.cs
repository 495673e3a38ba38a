using UnityEngine;
	
/// <summary>
/// Holds the same six inspector-assigned references as AlbumSlot, with no logic.
/// </summary>
public class Cloud : MonoBehaviour
{
	public GameObject NewIcon;
	public GameObject Icon;
	public GameObject StarText;
	public GameObject Star;
	public GameObject TitleText;
	public GameObject DescText;
}

/*
 * Only holds inspector-assigned GameObject references for one achievement slot's parts.
 */
using UnityEngine;
using System.Collections.Generic;
	
public class AchievementSlot : MonoBehaviour
{
	public GameObject Icon;
	public GameObject TitleText;
	public GameObject ValueText;
	public GameObject ScrollBar;
	public List<GameObject> StarIcon;
}

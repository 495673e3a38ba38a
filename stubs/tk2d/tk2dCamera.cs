// Stand-in for tk2d's tk2dCamera: the 2D camera component MiniDogBG looks up (it only moves its object).
using UnityEngine;

public class tk2dCamera : MonoBehaviour { }

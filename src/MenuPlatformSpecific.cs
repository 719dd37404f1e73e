/*
 * Holds a reference to an exit button; Awake is empty.
 */
using UnityEngine;
using SmartLocalization;

public class MenuPlatformSpecific : MonoBehaviour
{
	public GameObject exitButton;

	void Awake()
	{
	}
}

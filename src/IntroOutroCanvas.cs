/*
 * Holds the skip button that IntroOrOutroScript picks up in Awake.
 */
using UnityEngine;

public class IntroOutroCanvas : MonoBehaviour {
    public GameObject skipButton;
}

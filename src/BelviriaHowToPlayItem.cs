/*
 * Empty component marking each page of the how-to-play screen.
 */
using UnityEngine;

public class BelviriaHowToPlayItem : MonoBehaviour {



}

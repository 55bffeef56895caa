/*
 * MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class BelviriaPlatform : MonoBehaviour
{
  void Start () {
	}

  void Update () {
  
	}
}

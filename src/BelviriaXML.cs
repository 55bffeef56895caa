/*
 * MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;


public class BelviriaXML : MonoBehaviour {

  void Start () {
	  
  }

  void Update () {
	  
	}
}

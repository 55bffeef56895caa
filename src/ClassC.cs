/*
 * Serializable data: a MonoBehaviour array of named records, each holding three three-integer
 * groups.
 */
using UnityEngine;

[System.Serializable]
public class ClassA
{
	public string name;
	public ClassC A;
	public ClassC B;
	public ClassC C;
}

[System.Serializable]
public class ClassC
{
	public int A;
	public int B;
	public int C;
}

public class ClassB : MonoBehaviour
{
	public ClassA[] ketek;
}

/*
 * Declares a MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class TabSelectorGroup : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{

	}
}

/*
 * Keeps its game object alive across scene loads such as map changes.
 */
using UnityEngine;

public class DoNotDestroy : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}

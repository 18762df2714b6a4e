/*
 * An empty MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;
using Fabric;

public class ROBOAudioFabricController : MonoBehaviour
{
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}

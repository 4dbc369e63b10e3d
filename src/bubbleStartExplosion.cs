using UnityEngine;


/// <summary>
/// All behaviour comes from BasePanel; the Unity callbacks here are empty.
/// </summary>
public class bubbleStartExplosion : BasePanel
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}

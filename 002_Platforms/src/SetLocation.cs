/*
 * Lets the Inspector steer an NPC: it creates a child Agent Destination marker and, while
 * SetYourDestination is ticked, keeps forcing the NPC's target to the marker during play.
 * Unticked, the marker is hidden and follows the NPC's own target. With ExecuteInEditMode it also
 * runs outside play, and it removes itself, taking the marker with it, when the NPC or marker is
 * gone.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
[ExecuteInEditMode]
public class SetLocation : MonoBehaviour
{
	private void Awake()
	{
		// Builds in play mode remove the component at once, so it only acts inside the editor.
		if (!Application.isEditor && Application.isPlaying)
		{
			UnityEngine.Object.DestroyImmediate(this);
			return;
		}
		if (!Application.isEditor)
		{
			return;
		}
		this.agent = base.GetComponent<NPC>();
		if (this.Destination == null)
		{
			this.Destination = new GameObject();
			this.Destination.transform.position = base.transform.position;
			this.Destination.transform.rotation = base.transform.rotation;
			this.Destination.name = "Agent Destination";
			this.Destination.transform.parent = base.transform;
		}
	}

	private void Update()
	{
		if (this.agent == null || this.Destination == null)
		{
			UnityEngine.Object.DestroyImmediate(this);
			return;
		}
		if (this.SetYourDestination)
		{
			if (!this.DestinationSet)
			{
				this.DestinationSet = true;
				this.currentPosition = this.Destination.transform.position;
			}
			this.Destination.SetActive(true);
		}
		else
		{
			this.Destination.SetActive(false);
			if (this.DestinationSet)
			{
				this.DestinationSet = false;
				this.currentPosition = base.transform.position;
				this.Destination.transform.position = this.currentPosition;
			}
			else if (Application.isPlaying && Time.timeScale != 0f && this.agent.target.x != float.PositiveInfinity)
			{
				this.Destination.transform.position = this.agent.target;
			}
		}
		if (this.SetYourDestination && Application.isPlaying)
		{
			this.Destination.transform.position = this.currentPosition;
			this.agent.ClearTargetsAndSetTarget(this.Destination.transform.position);
		}
		// Within 3 units of the marker in play mode the flag clears, ending the forced target.
		if (Vector3.Distance(this.agent.transform.position, this.Destination.transform.position) < 3f && Application.isPlaying)
		{
			this.SetYourDestination = false;
		}
	}

	private void OnDestroy()
	{
		UnityEngine.Object.DestroyImmediate(this.Destination);
	}

	private NPC agent;

	public GameObject Destination;

	[SerializeField]
	private bool SetYourDestination;

	private Vector3 currentPosition;

	private bool DestinationSet;
}

/*
 * Swaps every MeshRenderer's material to DSCI_0000 one at a time, on unscaled time. The gap
 * between swaps shrinks: 1 s at first, 0.1 s after 5 s, 0.02 s after 13 s, and every frame after
 * 18 s. Ending.Next is called on any frame where the music has stopped or has passed 162.32 s.
 */
using UnityEngine;

public class HALP : MonoBehaviour
{
	private void Awake()
	{
		this.renderers = FindObjectsOfType<MeshRenderer>();
		this.TimeTo = 1f;
		this.Index = 0;
	}
	private void Update()
	{
		this.Duration += Time.unscaledDeltaTime;
		if (this.Duration >= 5f)
		{
			this.TimeTo = 0.1f;
		}
		if (this.Duration >= 13f)
		{
			this.TimeTo = 0.02f;
		}
		if (this.Duration >= 18f)
		{
			this.TimeTo = 0f;
		}
		if (!this.Music.isPlaying || this.Music.time >= 162.32f)
		{
			this.Ending.Next();
		}
		if (this.time > 0f)
		{
			this.time -= Time.unscaledDeltaTime;
			return;
		}
		this.time = this.TimeTo;
		if (this.Index >= this.renderers.Length)
		{
			this.Duration = -999f;
			return;
		}
		this.renderers[this.Index].material = this.DSCI_0000;
		this.Index++;
	}

	private MeshRenderer[] renderers;

	private float Duration;

	private float time = 1f;

	private float TimeTo = 1f;

	public Material DSCI_0000;

	public AudioSource Music;

	private int Index = 0;

	[SerializeField]
	private TheWeirdestEndingEver Ending;
}

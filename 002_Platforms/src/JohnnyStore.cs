/*
 * Drives a shopkeeper's voice and face: each frame the animator frowns while HasOffers is false
 * and talks while the voice plays, and the public handlers each play a random clip from their own
 * array.
 */
using UnityEngine;

public class JohnnyStore : MonoBehaviour
{
	public AudioSource JohnnyVoice;
	public Animator JohnnyAnimator;
	public AudioClip[] NoOffers;
	public AudioClip[] Phrases;
	public AudioClip[] Thanks;
	public AudioClip[] Purchased;
	public AudioClip[] AboutToPurchase;

	public bool HasOffers = false;

	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		JohnnyAnimator.SetBool("frown", !HasOffers);
		JohnnyAnimator.SetBool("talk", JohnnyVoice.isPlaying);
	}
	

	public void OnHover(){
		if (!HasOffers)
			PlayAudio(GetRandom(NoOffers));
		else
			PlayAudio(GetRandom(Phrases));
	}
	public void IsLeaving(){
		if (HasOffers)
			PlayAudio(GetRandom(Thanks));
	}
	public void ItemPhrase() => PlayAudio(GetRandom(AboutToPurchase));
	public void ItemPurchase() => PlayAudio(GetRandom(Purchased));

	/// <summary>
	/// Each array needs at least one clip, since the float range 0 to Length-1 is rounded to pick
	/// the index.
	/// </summary>
	AudioClip GetRandom(AudioClip[] Clip) => Clip[Mathf.RoundToInt(Random.Range(0f, Clip.Length - 1))];
	void PlayAudio(AudioClip VoiceClip){
		// Stopping first cuts off any line still playing, so clips never overlap.
		JohnnyVoice.Stop();
		JohnnyVoice.PlayOneShot(VoiceClip);
	}
}

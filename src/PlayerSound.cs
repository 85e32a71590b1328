/*
 * Plays the player's sound effects through one AudioSource. Each method stops the source before
 * its one-shot, so a new sound cuts off the last one.
 */
using UnityEngine;

public class PlayerSound : MonoBehaviour {

	[HideInInspector]
	public AudioSource audioS;
	public AudioClip attackClip;
	public AudioClip SkillClip;
	public AudioClip hitClip;
	public AudioClip eatClip;
	public AudioClip[] listClips;

	void Awake()
	{
		audioS = GetComponent<AudioSource>();
	}

	public void AttackSoundPlayOneShot()
	{
		audioS.Stop ();
		audioS.PlayOneShot (attackClip);
	}

	public void SkillSoundPlayOneShot()
	{
		audioS.Stop ();

		if(SkillClip)
			audioS.PlayOneShot (SkillClip);
	}

	public void HitSoundPlayOneShot()
	{
		audioS.Stop ();
		audioS.PlayOneShot (hitClip);
	}

	public void EatSoundPlayOneShot()
	{
		audioS.Stop ();
		audioS.PlayOneShot (eatClip);
	}

	public void ListSoundPlayOneShot(int soundIndex)
	{
		audioS.Stop ();
		// soundIndex must fall within listClips; a null slot only stops the source.
		if (listClips [soundIndex] != null) {
			audioS.PlayOneShot (listClips [soundIndex]);
		}
	}
}

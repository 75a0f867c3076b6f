/*
 * Controls one exit: it lowers the exit 10 units, raises it back, and plays the elevator door
 * animations and sounds. In finale mode, a lowered exit gets the map material, and closing its
 * elevator marks it out of order. After that, exitTaken blocks OpenElevate, CloseElevate and the
 * exit trigger.
 */
using UnityEngine;

public class EntranceScript : MonoBehaviour
{
	private bool raised = true;
	public GameControllerScript gc;
	public Material map;
	public MeshRenderer wall;
	public Animator elevate;
	public bool isOpened;
	public bool isElevatorOpened = true;
	public bool exitTaken;
	public AudioSource elevateSound;
	public AudioClip close;
	public AudioClip open;
	public AudioClip gateClose;

	public void Lower()
	{
		raised = false;
		transform.position -= new Vector3(0f, 10f, 0f);
		if (gc.finaleMode)
		{
			wall.material = map;
			exitTaken = true;
		}
	}

	public void Raise()
	{
		// The flag stops repeated calls from raising the exit more than 10 units.
		if (raised)
		{
			return;
		}
		raised = true;
		transform.position += new Vector3(0f, 10f, 0f);
	}

	public void OpenElevate()
	{
		if (!exitTaken)
		{
			isOpened = true;
			isElevatorOpened = true;
			elevate.SetTrigger("Open");
			elevateSound.PlayOneShot(open);
		}
	}

	public void CloseElevate()
	{
		if (!exitTaken)
		{
			isOpened = false;
			isElevatorOpened = false;
			elevate.SetTrigger("Close");
			elevateSound.PlayOneShot(close);
			if (gc.finaleMode)
			{
				exitTaken = true;
				elevate.SetTrigger("OutOfOrder");
        // The gate-closing sound is queued on a grandchild of this object.
        transform.GetChild(0).GetChild(1).gameObject.AddComponent<AudioQueueScript>().Queue(gateClose);
      }
		}
	}

	public void CloseUpElevate()
	{
		isOpened = false;
		isElevatorOpened = false;
		elevate.SetTrigger("Up_Close");
		elevateSound.PlayOneShot(close);
	}

	/// <summary>
	/// The Up and Down variants skip the exitTaken check and leave isOpened false even when
	/// opening; only isElevatorOpened tracks them.
	/// </summary>
	public void OpenUpElevate()
	{
		isOpened = false;
		isElevatorOpened = true;
		elevate.SetTrigger("Up_Open");
		elevateSound.PlayOneShot(open);
	}

	public void CloseDownElevate()
	{
		isOpened = false;
		isElevatorOpened = false;
		elevate.SetTrigger("Close");
		elevateSound.PlayOneShot(close);
	}

	public void OpenDownElevate()
	{
		isOpened = false;
		isElevatorOpened = true;
		elevate.SetTrigger("Open");
		elevateSound.PlayOneShot(open);
	}
}

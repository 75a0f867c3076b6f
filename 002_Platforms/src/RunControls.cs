/*
 * Each LateUpdate copies the toggler's state into running and tints toggleRun red when on, white
 * when off.
 */
using Platforms;
using UnityEngine;
using UnityEngine.UI;

public class RunControls : MonoBehaviour
{
	private void LateUpdate()
	{
		this.running = this.toggler.isToggled;
		if (this.running)
		{
			this.toggleRun.color = Color.red;
			return;
		}
		this.toggleRun.color = Color.white;
	}

	public Image toggleRun;

	public VirtualToggleButton toggler;

	public bool running;
}

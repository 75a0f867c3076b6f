/*
 * Looks up the Button on the same object at Start and registers TakeAction as its click listener;
 * TakeAction's body is empty.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectButton : MonoBehaviour
{
	private void Start()
	{
		this.button = base.GetComponent<Button>();
		this.button.onClick.AddListener(new UnityAction(this.TakeAction));
	}

	private void Update()
	{
	}

	private void TakeAction()
	{
	}

	public GameObject selectButton;

	private Button button;

	public GameObject cancelButton;
}

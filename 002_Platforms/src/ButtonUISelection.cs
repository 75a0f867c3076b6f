/*
 * A text-only selectable that underlines its TextMeshPro label while highlighted and fires its
 * click event. The required text component is what the GetComponent calls rely on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;

[RequireComponent (typeof (TMPro.TextMeshProUGUI))]
public class ButtonUISelection : Selectable
{
	[System.Serializable]
	public class ButtonClickedEvent : UnityEvent { }

	[FormerlySerializedAs ("onClick")]
	[SerializeField]
	private ButtonClickedEvent m_onClick = new ButtonClickedEvent ();

	// Returns the m_onClick event
	public ButtonClickedEvent onClick
	{
		get { return m_onClick; }
		set { m_onClick = value; }
	}
	
	void Update(){
		if(base.IsHighlighted()){
			GetComponent<TMPro.TMP_Text>().fontStyle = TMPro.FontStyles.Underline;
		}else{
			GetComponent<TMPro.TMP_Text>().fontStyle = TMPro.FontStyles.Normal;
		}
		// The event fires on every frame the button stays pressed, not once per press, so
		// listeners run repeatedly while it is held.
		if(base.IsPressed()){
			m_onClick.Invoke();
		}
	}
}

/*
 * Extends the UI button with two extra events that pass the button itself to listeners, raised
 * after the base click or press handling and only while the button is interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Bingo.Talrorex {
	public class uButton : Button {

		[System.Serializable]
		public class uButtonClickedEvent : UnityEvent<uButton> {}

		public uButtonClickedEvent onUClick;
		public uButtonClickedEvent onUDown;

		/// <summary>
		/// RemoveAllListeners drops only listeners added in code; those wired in the Inspector
		/// stay.
		/// </summary>
		public void RemoveListeners () {
			if (onUClick != null) { onUClick.RemoveAllListeners (); }
			if (onClick != null) { onClick.RemoveAllListeners (); }
			if (onUDown != null) { onUDown.RemoveAllListeners (); }
		}

		public override void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData) {
			base.OnPointerClick (eventData);

			if (onUClick != null && interactable) {
				onUClick.Invoke (this);
			}
		}

		public override void OnPointerDown (UnityEngine.EventSystems.PointerEventData eventData) {
			base.OnPointerDown (eventData);

			if (onUDown != null && interactable) {
				onUDown.Invoke (this);
			}
		}
	}
}

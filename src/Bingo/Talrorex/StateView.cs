/*
 * View of a state. Its named parts (texts, images, rects, buttons, canvasGroup, slider) are
 * indexed on first use from its object and children, inactive too, leaving out parts of a nested
 * StateView. By default entering or resuming shows its object and suspending or exiting hides it.
 */
using Talrorex.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Bingo.Talrorex {
	public class StateView : View {
		RCollection<Text> _texts;
		RCollection<Image> _images;
		RCollection<RectTransform> _rects;
		RCollection<Button> _buttons;
		RCollection<CanvasGroup> _canvasGroup;
		RCollection<Slider> _slider;

		public RCollection<Text> texts { get { return _texts ?? (_texts = Parts<Text>()); } }
		public RCollection<Image> images { get { return _images ?? (_images = Parts<Image>()); } }
		public RCollection<RectTransform> rects { get { return _rects ?? (_rects = Parts<RectTransform>()); } }
		public RCollection<Button> buttons { get { return _buttons ?? (_buttons = Parts<Button>()); } }
		public RCollection<CanvasGroup> canvasGroup { get { return _canvasGroup ?? (_canvasGroup = Parts<CanvasGroup>()); } }
		public RCollection<Slider> slider { get { return _slider ?? (_slider = Parts<Slider>()); } }

		RCollection<T> Parts<T>() where T : Component {
			return new RCollection<T>(gameObject, part => Owner(part.transform) == this);
		}

		static StateView Owner(Transform t) {
			for (; t != null; t = t.parent) {
				var view = t.GetComponent<StateView>();
				if (view != null) { return view; }
			}
			return null;
		}

		public T GetChildComponent<T>(string childName, bool includeInactive) where T : Component {
			return ComponentExtensions.GetChildComponent<T>(this, childName, includeInactive);
		}

		public virtual void StartTransitionEnter() { gameObject.SetActive(true); }
		public virtual void StartTransitionSuspend() { gameObject.SetActive(false); }
		public virtual void StartTransitionResume() { gameObject.SetActive(true); }
		public virtual void StartTransitionExit() { gameObject.SetActive(false); }
	}
}

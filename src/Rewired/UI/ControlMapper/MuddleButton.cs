/*
 * Drives a button's look through a child TextMeshPro label instead of the button image. Start
 * makes the image transparent, hides the child legacy Text, and records the label's resting scale
 * and colors. Highlight recolors the label and tweens it up to 1.15 times that scale. Refresh
 * recolors by interactability and tweens back to the resting scale unless the button is
 * highlighted. SetDirty and SetRefreshDirty only set flags, so Update does the work on a later
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Rewired.UI.ControlMapper {
	public class MuddleButton : MonoBehaviour
	{
		private Text _text_original;
		private TMPro.TextMeshProUGUI _text;

		private Button parent_button;
		private CustomButton custom_button;

		private Transform textTransform;
		private Vector3 textScale;

		/// <summary>
		/// Shared by Highlight and Refresh; each clears its properties before setting a new scale
		/// target, so old targets never carry over.
		/// </summary>
		private GoTweenConfig selectionConfig = new GoTweenConfig();
		/// <summary>
		/// With a resting scale of (1,1,1), a highlighted label grows to (1.15,1.15,1.15) over
		/// selectScaleTime.
		/// </summary>
		private const float selectScaleFactor = 1.15f;
		private const float selectScaleTime = 0.5f;
		private const float deselectScaleTime = 0.35f;

		private bool initialized;

		private Color original_color;
		private Color hover_color;

		/// <summary>
		/// Set in OnDisable and cleared in OnEnable; while set, Refresh returns before changing
		/// colors or tweens.
		/// </summary>
		private bool disabling;

		private bool clicked;

		/// <summary>
		/// Denotes if this button is the currently selected prompt.
		/// </summary>
		[HideInInspector]
		public bool highlighted;

		/// <summary>
		/// Update handles refreshdirty before dirty, so a frame with both flags refreshes first and
		/// then runs Highlight(false).
		/// </summary>
		private bool dirty;
		private bool refreshdirty;

		private void OnDisable()
		{
			disabling = true;
			Go.killAllTweensWithTarget(textTransform);
		}

		private void OnEnable()
		{
			disabling = false;
		}

		// Use this for initialization
		void Start()
		{
			initialized = true;
			// A child legacy Text and a TextMeshProUGUI label must both exist, because both are
			// used below without null checks.
			_text_original = GetComponentInChildren<Text>();
			if (_text == null)
			{
				_text = GetComponentInChildren<TMPro.TextMeshProUGUI>();
			}
			if (parent_button == null)
			{
				parent_button = GetComponent<Button>();
			}
			if (custom_button == null)
			{
				custom_button = GetComponent<CustomButton>();
			}
			parent_button.image.color = Color.clear;
			if (_text != null)
			{
				_text.color = (parent_button.IsInteractable()) ? custom_button.colors.normalColor : custom_button.colors.disabledColor;
			}
			original_color = custom_button.colors.normalColor;
			hover_color = custom_button.colors.highlightedColor;

			_text_original.enabled = false;
			textTransform = _text.transform;
			// Captured once here; select tweens scale from this value and deselect tweens return
			// to it.
			textScale = textTransform.localScale;
		}

		private void Update()
		{
			if (refreshdirty)
			{
				Refresh();
				refreshdirty = false;
			}
			if (dirty)
			{
				Highlight(false);
				dirty = false;
			}
		}

		public void Refresh()
		{
			if (disabling) return;

			if (parent_button == null)
			{
				parent_button = GetComponent<Button>();
			}
			if (_text == null)
			{
				_text = GetComponentInChildren<TMPro.TextMeshProUGUI>();
			}
			if (custom_button == null)
			{
				custom_button = GetComponent<CustomButton>();
			}

			if (parent_button.IsInteractable())
			{
				_text.color = custom_button.colors.normalColor;
			}
			else
			{
				_text.color = (custom_button.isHighlightDisabled) ? custom_button.disabledHighlightedColor : custom_button.colors.disabledColor;
			}

			// Colors can change before Start has run, but tweening needs textTransform, which only
			// Start sets.
			if (!initialized) return;

			Go.killAllTweensWithTarget(textTransform);
			if (!highlighted && !disabling)
			{
				selectionConfig.clearProperties();
				selectionConfig.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
				selectionConfig.setEaseType(GoEaseType.BackInOut).scale(textScale);
				GoTween tween = Go.to(textTransform, deselectScaleTime, selectionConfig);
				tween.autoRemoveOnComplete = true;
			}
		}

		public void SetDirty()
		{
			dirty = true;
		}

		public void SetRefreshDirty()
		{
			refreshdirty = true;
		}

		public void SetPressed()
		{
			Go.killAllTweensWithTarget(textTransform);
			_text.color = custom_button.colors.pressedColor;
		}

		/// <summary>
		/// Passing true shows the disabled-highlight color even on an interactable button and skips
		/// the grow tween. The select sound plays in either case.
		/// </summary>
		public void Highlight(bool override_hilite)
		{
			if (!initialized) return;

			highlighted = true;

			UIManager.PlaySound(UIEvent.ButtonSelect);

			if (parent_button == null)
			{
				parent_button = GetComponent<Button>();
			}
			if (_text == null)
			{
				_text = GetComponentInChildren<TMPro.TextMeshProUGUI>();
			}
			if (custom_button == null)
			{
				custom_button = GetComponent<CustomButton>();
			}
			if (parent_button.IsInteractable() && !override_hilite)
			{
				_text.color = custom_button.colors.highlightedColor;
				Go.killAllTweensWithTarget(textTransform);
				selectionConfig.clearProperties();
				selectionConfig.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
				selectionConfig.setEaseType(GoEaseType.ElasticOut).scale(textScale * selectScaleFactor);
				GoTween tween = Go.to(textTransform, selectScaleTime, selectionConfig);
				tween.autoRemoveOnComplete = true;
			}
			else
			{
				_text.color = custom_button.disabledHighlightedColor;
			}
		}
	}
}

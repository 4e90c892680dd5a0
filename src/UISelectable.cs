/*
 * Shows selection on a UI button: the selected button is tinted, its text grows with an elastic
 * tween and the shared indicator moves to its selection point. UIManager.selectedButton holds the
 * one selected instance, and selecting a button deselects the previous one. Tweens use
 * time-scale-independent updates so they still animate while the game is paused.
 */
using System.Collections;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[SelectionBase]
public class UISelectable : MonoBehaviour, ISelectHandler, IPointerEnterHandler, IPointerDownHandler
{
	private RectTransform _rtransform;

	[SerializeField] private TextMeshPro    title;
	private                   Button        buttonSelf;
	private                   RectTransform selectionPoint;

	[SerializeField] private RectTransform selectIndicator;

	[SerializeField] private Color baseColor, hoverColor, pressColor;

	Transform textTransform;
	Vector3   textScale;

	const float selectScaleFactor = 1.1f;
	const float selectScaleTime   = 0.5f;

	const float deselectScaleTime = 0.35f;

	GoTweenConfig selectionConfig;
	
	[SerializeField] Transform scaleOverride;

	private AudioSource source;
	private AudioClip   SFX_mouse_over;

	bool awoken;

	/// <summary>
	/// Set while disabled, so SetDeselected does not start a new scale tween on an object that is
	/// switching off.
	/// </summary>
	bool disabling;

	private void OnEnable()
	{
		disabling = false;
	}

	private void OnDisable()
	{
		disabling = true;
		Go.killAllTweensWithTarget(textTransform);
	}

	private void Awake()
	{
		awoken = true;
		
		if (title == null)
		{
			title = GetComponentInChildren<TextMeshPro>();
		}

		_rtransform = GetComponent<RectTransform>();
		buttonSelf  = GetComponent<Button>();

		if (selectIndicator == null)
		{
			UIPauseMenu pause = GetComponentInParent<UIPauseMenu>();
			// With no indicator assigned, the button must sit under a UIPauseMenu and uses that
			// menu's indicator.
			selectIndicator = pause.selectIndicator;
		}

		source = gameObject.AddComponent<AudioSource>();

		// Looks through direct children only and takes the first one tagged SelectionPoint; each
		// child is cast to RectTransform.
		foreach (RectTransform rt in transform)
		{
			if (rt.tag == "SelectionPoint")
			{
				selectionPoint = rt;
				break;
			}
		}

		TextMeshPro text = GetComponentInChildren<TextMeshPro>();

		textTransform   = scaleOverride == null ? text.transform : scaleOverride;
		// The scale at Awake is the rest scale: selecting scales to 1.1 times it and deselecting
		// returns to it.
		textScale       = textTransform.localScale;

		if (title != null)
		{
			title.color = baseColor;
		}

		selectionConfig = new GoTweenConfig();
		selectionConfig.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

	}

	public void SetDeselected()
	{
		if (UIManager.selectedButton == this)
		{
			UIManager.selectedButton = null;
		}

		if (title != null)
			title.color = baseColor;

		Go.killAllTweensWithTarget(textTransform);

		// When not disabling, the text eases back to rest scale over 0.35 s; while disabling the
		// tween is skipped and the text keeps its current scale.
		if (!disabling)
		{
			selectionConfig.clearProperties();
			selectionConfig.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
			selectionConfig.setEaseType(GoEaseType.BackOut).scale(textScale);

			Go.to(textTransform, deselectScaleTime, selectionConfig).autoRemoveOnComplete = true;
		}
	}
	
	public void StartSelected(bool play_sound) 
	{
		// Does nothing on an inactive object, since a coroutine cannot start there.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(SetSelectedInternal(play_sound));
		}
	}

	private IEnumerator SetSelectedInternal(bool play_sound)
	{
		// Waits frame by frame until Awake has set up the fields that SetSelected uses.
		while (!awoken)
		{
			yield return null;
		}
		
		SetSelected(play_sound);
	}

	private void SetSelected(bool play_sound)
	{
		if (play_sound)
		{
			UIManager.PlaySound(UIEvent.ButtonSelect);
		}

		// Keeps a single selection: any other selected button is deselected before this one takes
		// its place.
		if (UIManager.selectedButton != null && UIManager.selectedButton != this)
		{
			UIManager.selectedButton.SetDeselected();
		}

		UIManager.selectedButton = this;

		if (title != null)
			title.color = hoverColor;

		// Needs a child tagged SelectionPoint, found in Awake.
		selectIndicator.position = selectionPoint.position;
		selectIndicator.gameObject.SetActive(true);
		
		Go.killAllTweensWithTarget(textTransform);
		
		selectionConfig.clearProperties();
		selectionConfig.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
		// Grows the text to 1.1 times its rest scale over 0.5 s with an elastic ease.
		selectionConfig.setEaseType(GoEaseType.ElasticOut).scale(textScale * selectScaleFactor);

		Go.to(textTransform, selectScaleTime, selectionConfig).autoRemoveOnComplete = true;
	}

	public void OnSelect(BaseEventData eventData)
	{
		// Selection from the event system always plays the select sound; StartSelected(false)
		// selects without it.
		SetSelected(true);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
	
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		if (title != null)
			title.color = pressColor;
	}
}

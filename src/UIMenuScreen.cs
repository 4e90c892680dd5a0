/*
 * Animates a menu screen's title each time the screen is enabled and, on the next Update, gives
 * focus to the screen's first selectable.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIMenuScreen : MonoBehaviour
{
	[SerializeField] private Transform  title;
	[SerializeField] private GameObject FIRST_SELECTED;

	public           Transform first_selection_point;

	GoTweenConfig squishConfig;

	public GameObject optionalDisable;
	UIPauseMenu pauseMenu;

	private void Awake()
	{
		// The squish tween ignores timeScale, so it still plays while the game is paused.
		squishConfig = new GoTweenConfig().scale(1f).setEaseType(GoEaseType.ElasticOut).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
	}

	private void OnEnable()
	{
		title.localScale = Vector3.one * 0.98f;
		Go.to(title, 1.5f, squishConfig).autoRemoveOnComplete = true;
		// Selection is deferred to Update through this flag rather than done during OnEnable.
		dirty = true;
	}
	
	bool inited, dirty;
	void Update()
	{
		if (dirty)
		{
			dirty = false;
			
			// A null FIRST_SELECTED clears the event system's selection and skips the visual
			// selection below.
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(FIRST_SELECTED);

			if (FIRST_SELECTED != null)
			{
				UISelectable us = FIRST_SELECTED.GetComponent<UISelectable>();
				if(us == null)
				{
					// Without a UISelectable, the object must carry a UISelectableUGUI instead.
					FIRST_SELECTED.GetComponent<UISelectableUGUI>().StartSelected(false);	
				}
				else
				{
					us.StartSelected(false);
				}
			}
		}
	}

	private void OnDisable()
	{
		Go.killAllTweensWithTarget(title);
	}
}
